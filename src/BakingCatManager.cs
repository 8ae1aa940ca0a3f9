using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

/// <summary>
/// Hub for one session of the game: menu, play, pause, revive, result, achievements, accessory shop
/// and ads. Panel visibility is the state machine; most methods decide what to do from which panels
/// are active.
/// </summary>
public class BakingCatManager : MonoBehaviour
{
    public Purchaser _iapM;
    public Admob1N1Manager _admobManager;

    public CatManager _cM;
    public BreadManager _bM;
    public SaveLoad saveLoad;

    public Transform[] TopUIs; // UI 위치 조정
    public Transform[] BotUIs; // UI 위치 조정
    private float mainOthoSize = 9.5f; // 메인화면 카메라 시야사이즈
    private float playOthoSize = 12f; // 게임 카메라 시야 사이즈
    public GameObject mainCamObj; // 이동시킬 카메라
    public Camera captureCamera; // 스샷시 카메라
    public GameObject title_kor; // 제목 (영어, 한글)
    public GameObject title_eng;
    public GameObject mainPanel; // 메인 기본 UI
    public GameObject playPanel; // 플레이중에 뜨는 화면
    public GameObject selectPanel; // 캐릭터 선택 팝업
    public GameObject optionPanel; // 옵션 팝업
    public GameObject continuePanel; // 이어하기 팝업 (outGame 1)
    public GameObject continuePanel2; // 이어하기 2 팝업 (outGame 2)
    public GameObject resultPanel; // 결과 화면
    public GameObject pausePanel; // 일시정지 팝업
    public GameObject achievePanel; // 업적달성 팝업
    public GameObject playConditionPanel; // 플레이어 해금 조건 팝업
    public GameObject purchasePopupPanel; // 악세사리 구매 팝업
    public GameObject nomoneyPopupPanel; // 돈 없음 팝업
    public GameObject catGroup;  // 고양이 그룹
    public GameObject accGroup;  // 악세서리 그룹
    public Transform catContents; // 플레이어 선택화면의 그룹의 Content
    public Transform accContents; // 악세서리 선택화면 그룹의 Content
    public GameObject musicOff; // 음악 끄기
    public GameObject musicOn; // 음악 켜기
    public GameObject soundOff; // FX 끄기
    public GameObject soundOn; // FX 켜기
    public GameObject adremove; // 광고 제거 버튼
    public GameObject adremoved; // 광고 제거 텍스트
    public GameObject coinBonusBtn; // 광고 버튼
    public GameObject continue2Btn; // 이어하기 2 광고 버튼

    public Text purchasePopupPrice; // 악세사리 구매 팝업 가격 (인앱소스에서 처리)
    public Text resultScoreText;  // 결과에서 점수
    public Text coinNumText; // 결과에서 코인 갯수
    public Text[] topScoreNumText; // 플레이 UI에서 점수
    public Text playerMainText;  // 플레이어 해금 조건 팝업에서 조건 1
    public Text playerSubText;  // 플레이어 해금 조건 팝업에서 조건 2
    public Text shareScoreText;  // 공유화면 넘어가기 전 씬
    public Text addCoinText;  // addCoin 보상 띄워주는 글씨

    public Image playerUnlockImg; // 플레이어 언락 중앙에 크게 이미지 띄워주는 함수
    public AudioSource BGMSound; // 배경음악
    public AudioSource buttonSound; // 버튼 효과음
    public AudioSource resultSound; // 결과창 효과음

    public string[] playerMainTextArray;  // 각 플레이어의 해금조건 텍스트
    public float[] playerAchieveNum; // 각 플레이어 해금조건 갯수

    public List<int> achievedList; // 업적 달성 -> 플레이어 해금에 사용 (플레이어 해금했을때 보여주는 팝업)
    public bool reviveFlag; // 부활 한번 했는지 체크
    public int purchaseAccTargetNum; // 구매할 악세사리 번호
    public Texture2D captureTexture; // sns 공유시 첩부 텍스쳐
    public int rewardNum; // 보상형 광고 넘버 구분

    private int interstitialCnt = 0; // 몇 판 마다 전면 광고
    bool gameOverFlag = false; // 게임오버 체크
    Leaderboard _curLeaderboard; // 구글 플레이 리더보드

    /// <summary>
    /// Called from both the revive button and the coin-bonus button; which one it was is told apart
    /// only by whether continuePanel is active at the time of the call. With ads removed, the
    /// reward is granted at once with no ad.
    /// </summary>
    public void showRewardAd() // 보상 광고 보여지기 직전 호출되는 함수
    {
        if (!saveLoad.removeAd) // 광고 제거기능 사용안했다면
        {
            if (continuePanel.activeSelf) // continue 패널이 켜져 있으면 rewardnum 0으로 이어하기2 활성화
            {
                // rewardNum tells resultRewardAd which reward to grant when the ad callback
                // arrives, so it must be set before ShowRewardAd is called.
                rewardNum = 0;
                continuePanel.SetActive(false);
                continue2Btn.SetActive(false);
                continuePanel2.SetActive(true);
                // If the ad never reports back, this button is the way out of continuePanel2;
                // without the delayed enable the player could be left with no control.
                Invoke("SetActiveContinue2Btn", 3f); // 광고 못찾을시를 대비하여 3초 후 이어하기 버튼 활성화
            }
            else // continue 패널이 꺼져 있으면 rewardnum 1 (코인버튼 숨기기)
            {
                coinBonusBtn.SetActive(false); 
                rewardNum = 1;
            }
            _admobManager.ShowRewardAd();
        }
        else // 구매했다면
        {
            if(continuePanel.activeSelf) // 이어하기 버튼이면 계속 이어하기
            {
                ReviveEvent();
            }
            else // 보상형 광고 버튼이면 보상 코인 지급
            {
                coinBonusBtn.SetActive(false);
                rewardCoinEvent();
            }
        }
    }

    private void SetActiveContinue2Btn()
    {
        continue2Btn.SetActive(true); // continue2Btn 활성화
    }

    /// <summary>
    /// Callback for the rewarded ad. With rewardNum 0 a failed ad ends the run on the result
    /// screen; with rewardNum 1 a failed ad grants nothing and leaves the coin button hidden.
    /// </summary>
    public void resultRewardAd(bool rewardedFlag) // 보상 광고 결과 처리하는 곳
    {
        if (rewardNum == 0) // 이어하기 버튼에서의 광고 보여주기 였다면
        {
            continuePanel2.SetActive(false);
            continue2Btn.SetActive(false);
            if (rewardedFlag) // 광고 보여지기 성공
            {
                ReviveEvent();
            }
            else // 광고 보여지기 실패 (0초에 넘어감, 광고 못찾았거나, 광고 보여지기 전 X 누르기)
            {
                showResultPanel();
            }

        }
        else // 코인버튼에서의 광고 보여주기 였다면
        {
            if (rewardedFlag)
            {
                rewardCoinEvent(); 
            }
            // else 실패하면 아무 일도 일어나지 않음.
        }
    }

    /// <summary>
    /// Returning to the app resets time to normal speed unless the pause popup is open, so a paused
    /// game stays frozen after refocus.
    /// </summary>
    void OnApplicationFocus(bool hasFocus) // 포커스 여부
    {
        if (hasFocus) // 포커스 복귀
        {
            if (!pausePanel.activeSelf) // 게임이 멈추지 않은 상태면 게임속도 원상복귀
            {
                Time.timeScale = 1;
            }
        }
        else // 포커스 떠남
        {
            return;
        }
    }

    void OnApplicationPause(bool pauseStatus) // 포커스 여부
    {
        if (!pauseStatus) // 어플리케이션 시작
        {
            

        }
        else // 어플리케이션 정지
        {
            return;
        }
    }

    /// <summary>
    /// Finds the smallest j for which x/y·j is a whole number to two decimals and returns (that
    /// number, j). Example: 1125x2436 gives ratio 0.4618..., and j=13 gives 6.00, so (6, 13). j
    /// starts at 1 and has no upper limit, so the loop runs until some multiple rounds to an
    /// integer. y of zero yields an infinite or NaN ratio.
    /// </summary>
    public static Vector2 GetAspectRatio(int x, int y) // 비율 구하기
    {
        float ratio = (float)x / y; // 비율계산
        int j = 0;
        while (true) // 정수비 되는 값 찾기
        {
            j++;
            // Rounding to two decimals lets near-integer products count as integers, so screen
            // sizes slightly off an exact ratio still match.
            var multipliedValue = System.Math.Round(ratio * j, 2);
            if (multipliedValue == Mathf.RoundToInt(ratio * j))
                break;
        }
        return new Vector2((float)System.Math.Round(ratio * j, 2), j);
    }

    void DrawCoin() // 코인 그리기
    {
        coinNumText.text = saveLoad.coin.ToString();
    }

    void Start()
    {
        Application.targetFrameRate = 60; // 최대 프레임 60으로 제한 (발열방지)
        if (Application.systemLanguage == SystemLanguage.Korean) // 시스템 언어가 한글 일 때 제목 교체
        {
            title_kor.SetActive(true);
            title_eng.SetActive(false);
        }
        else
        {
            title_kor.SetActive(false);
            title_eng.SetActive(true);
        }
        saveLoad.Load();

        musicOnEvent(saveLoad.musicOn); // 음악 그리기
        soundOnEvent(saveLoad.soundOn); // fx 그리기
        refreshAdsBtn(); // 구매유무에 따른 광고제거 배너 refresh
        DrawBestScore(); // 최고 점수 그림
        DrawCoin(); // 코인 그림

        // The first launch counts as one attendance day here and marks today as played, so the date
        // check below does not add another on the same launch.
        if (saveLoad.firstPlay == true) // 처음 플레이면
        {
            saveLoad.firstPlay = false;
            saveLoad.attendanceCount += 1; // 첫판도 출석일수에 체크해야함
            saveLoad.lastPlayDate = System.DateTime.Now.Date;
            saveLoad.Save(); // 저장
        }

        Vector2 m_aspectRatio = GetAspectRatio(Screen.width, Screen.height); // 현재 해상도 비율
        Debug.Log(m_aspectRatio);
        // These three ratios are tall screens with a notch. The UI shift below applies on iPhone
        // only, but the wider camera sizes apply on every platform with these ratios.
        if ((m_aspectRatio.x == 18 && m_aspectRatio.y == 37) || // 아이폰 X시리즈 처럼 오른쪽 종횡비먼저 줄어드는 경우
            (m_aspectRatio.x == 1 && m_aspectRatio.y == 2) || // 18x37 에서 숫자가 줄어드는 이유는, 최대한 큰 해상도를 가져오려는 특성 때문 
            (m_aspectRatio.x == 6 && m_aspectRatio.y == 13))
        {

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                for (int i=0;i<TopUIs.Length;i++)
                {
                    // Top UI moves down 63 units and bottom UI up 53 units in world position. A
                    // second Start would shift them again, since the offsets are relative.
                    TopUIs[i].position = new Vector3(TopUIs[i].position.x, TopUIs[i].position.y - 63f, TopUIs[i].position.z);
                }
                for (int i = 0; i < BotUIs.Length; i++)
                {
                    BotUIs[i].position = new Vector3(BotUIs[i].position.x, BotUIs[i].position.y + 53f, BotUIs[i].position.z);
                }
            }
            // Both sizes change together so the play-camera zoom in SetCamPlay keeps its
            // proportion to the main view.
            mainOthoSize = 10.53f; // 시야 사이즈 조정
            playOthoSize = 13.35f; // 시야 사이즈 조정
            Camera.main.orthographicSize = mainOthoSize;
        }
        else if (m_aspectRatio.x == 3 && m_aspectRatio.y == 4) // 아이패드 비율
        {
            
        }


        // 앱 재접속 출석일수
        if (saveLoad.lastPlayDate < System.DateTime.Now.Date) // 만약 접속일짜와 현재의 날짜가 바뀌었다면
        { // 출석계산
            Debug.Log(saveLoad.lastPlayDate);
            Debug.Log(System.DateTime.Now.Date);
            Debug.Log("AddDayCount");
            saveLoad.lastPlayDate = System.DateTime.Now.Date; 
            saveLoad.attendanceCount += 1; // 출석일수 1 추가
            saveLoad.Save();
        }


        // Player and accessory are set after Load so they use the saved choices; achievements are
        // checked after the attendance update so a new day can unlock a cat right away.
        _cM.SetPlayer(); // 플레이어 세팅
        _cM.SetAcc(); // 악세사리 세팅
        checkAchieveMain(); // 업적 체크 (main에서 보일 업적(출석체크))

        // Without game services, leaderboard sign-in is skipped entirely and _curLeaderboard stays
        // null.
        var available = NPBinding.GameServices.IsAvailable(); // 구글플레이 등록되어 있는지 체크
        if (available == false)
        {
            Debug.Log("false!!!!!!!!!!!");
            return;
        }
        NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error) =>
        {
            if (_success == true)
            {
                Debug.Log("Sign-In Successfully");
                Debug.Log("Local User Details : " + NPBinding.GameServices.LocalUser);

                _curLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID("Score");
                _curLeaderboard.UserScope = eLeaderboardUserScope.GLOBAL;
            }
            else
            {
                Debug.Log("Sign-In Failed with error " + _error);
            }
        });
    }

    public void ShowAchieveUI() // 업적 보여주기
    {
        NPBinding.GameServices.ShowAchievementsUI((string _error) =>
        {
            Debug.Log("Achievements view dismissed.");

            if (string.IsNullOrEmpty(_error) == false)
            {
                Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
            }
        });
    }

    void reportResult(bool success, string error)
    {
        if (success)
        {
            Debug.Log(string.Format("Request to report score to leaderboard with AndroidID= {0} finished successfully.", "Score"));
        }
        else
        {
            Debug.Log(string.Format("Request to report score to leaderboard with AndroidID= {0} failed.", "...."));
        }
    }

    void SendLeaderboardData()
    {
        NPBinding.GameServices.ReportScoreWithGlobalID("Score", saveLoad.bestscore, (bool _success, string _error) =>
        {
            if (_success == true)
            {
                Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} finished successfully.", "Score"));
                Debug.Log(string.Format("New score= {0}.", saveLoad.bestscore));
            }
            else
            {
                Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} failed.", saveLoad.bestscore));
                Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
            }
        });
    }

    public void RankingEvent() // 리더보드 보여주는 곳
    {
        if (saveLoad.soundOn) buttonSound.Play();

        // The score is sent before the board is shown so the displayed board can include the
        // latest best score. Only bestscore is reported, never the current run's score.
        SendLeaderboardData(); // 리더보드 초기화, 전송 및 보여주기
            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID("Score", eLeaderboardTimeScope.ALL_TIME, (string _error) =>
            {
                Debug.Log(_error);
            });
    }

    public void SetAdRemove() // 광고 제거 버튼 누르기
    {
        if (saveLoad.soundOn) buttonSound.Play();

        _iapM.BuyNonConsumable();
    }

    /// <summary>
    /// Called after the ad-removal purchase succeeds. The flag is saved before the banner is hidden
    /// so the state persists even if a later step fails.
    /// </summary>
    public void purchasedRemoveAds() // 광고 제거 구매 갔다오면 불러오기
    {
        saveLoad.removeAd = true;
        saveLoad.Save();
        _admobManager.hideBanner();
        refreshAdsBtn();
    }

    public void RestoreEvent() // 구매복원 클릭
    {
        if (saveLoad.soundOn) buttonSound.Play();
        // Restoring is skipped once ads are already removed.
        if (!saveLoad.removeAd)
        {
            _iapM.RestorePurchases();
        }
    }

    void refreshAdsBtn() // 광고 버튼 활성,비활성
    {
        // Also plays the button sound, including when called from Start.
        if (saveLoad.soundOn) buttonSound.Play();
        if (!saveLoad.removeAd)
        {
            adremove.SetActive(true);
            adremoved.SetActive(false);
        }
        else
        {
            adremove.SetActive(false);
            adremoved.SetActive(true);
        }
    }

    /// <summary>
    /// Also used at startup to apply the saved setting; each call writes the value back and saves.
    /// </summary>
    public void musicOnEvent(bool m_musicOn)
    {
        if(m_musicOn)
        {
            musicOff.SetActive(false);
            musicOn.SetActive(true);
            BGMSound.Play();
        }
        else
        {
            musicOff.SetActive(true);
            musicOn.SetActive(false);
            BGMSound.Stop();
        }
        saveLoad.musicOn = m_musicOn;
        saveLoad.Save();
    }

    public void soundOnEvent(bool m_soundOn)
    {
        if (m_soundOn)
        {
            soundOff.SetActive(false);
            soundOn.SetActive(true);
            buttonSound.Play();
        }
        else
        {
            soundOff.SetActive(true);
            soundOn.SetActive(false);
        }
        saveLoad.soundOn = m_soundOn;
        saveLoad.Save();
    }

    /// <summary>
    /// Back key closes the topmost layer first. Order matters: overlays such as pause and
    /// achievements are checked before the panels under them, and the game only quits from the bare
    /// main panel.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(pausePanel.activeSelf)
            {
                hidePausePanel();
            }
            else if(achievePanel.activeSelf)
            {
                hideAchievePanel();
            }
            else if (continuePanel.activeSelf)
            {
                // Backing out of the continue offer gives up the revive and ends the run.
                showResultPanel();
            }
            else if (resultPanel.activeSelf)
            {
                InitScene();
            }
            else if (playPanel.activeSelf) // 일시정지
            {
                showPausePanel();
            }
            else if (optionPanel.activeSelf)
            {
                hideOptionPanel();
            }
            else if (nomoneyPopupPanel.activeSelf)
            {
                hideNomoney();
            }
            else if (purchasePopupPanel.activeSelf)
            {
                hidePurchaseAcc();
            }
            else if (playConditionPanel.activeSelf)
            {
                hidePlayerConditionPopup();
            }
            else if (selectPanel.activeSelf)
            {
                hideSelectPanel();
            }
            else if (mainPanel.activeSelf) // 아무것도 없고 기본화면에서 만 종료
            {
                Application.Quit();
            }
            else if (continuePanel2.activeSelf)
            {
                showResultPanel();
            }
        }
    }

    /// <summary>
    /// Back to the menu from either the result screen or the pause popup. From pause, the bread
    /// manager's game over runs without GameOver, so no score save, capture or revive offer
    /// happens.
    /// </summary>
    public void InitScene() // 메인으로
    {
        if (pausePanel.activeSelf) // 일시정지 화면이면
        {
            hidePausePanel();
            _bM.GameOver();
            playPanel.SetActive(false);
        }

        resultPanel.SetActive(false); // 결과창 없애기

        mainPanel.SetActive(true); // 메인창 켜기
        _bM.InitScene(); // 캔들 초기 세팅
        _cM.InitScene();
        reviveFlag = false;

        gameOverFlag = false;

        // Stops any camera tween first; otherwise a running tween would keep moving the camera
        // after its position is reset.
        iTween.Stop(mainCamObj); // 카메라 이동 되고 있다면 다 멈추고 초기값으로 되돌림
        mainCamObj.transform.position = new Vector3(0, 0, -35);
        Camera.main.orthographicSize = mainOthoSize;


        // 앱 재접속 출석일수
        if (saveLoad.lastPlayDate < System.DateTime.Now.Date) // 해당 한 판이 끝나고도 날짜가 다르다면 (또는 처음 접속이라면)
        { // 출석계산
            saveLoad.lastPlayDate = System.DateTime.Now.Date;
            saveLoad.attendanceCount++; // 출석 횟수 증가
            saveLoad.Save();
            checkAchieveMain(); // 주업적 체크
        }
        else // 그게 아니라면
        {
            // The counter is always at least 1 after this increment, so the check passes every
            // round and the counter goes back to 0; the real limit is the coin flip, a 50%
            // interstitial chance per round without ad removal.
            interstitialCnt += 1;
            if (interstitialCnt > 0 && (!saveLoad.removeAd)) // interstitialCnt 1 이상이라면, 광고 제거 구매 안했다면
            {
                interstitialCnt = 0; // 0으로 초기화

               if(Random.Range(0,2) == 0)// 1/2 로 전면광고 실행
                {
                    _admobManager.ShowInterstitialAd();
                }


            }
        }
    }

    public void PlayGame() // 게임 시작
    {
        mainPanel.SetActive(false); // 기본 화면 끄기
        playPanel.SetActive(true); // 게임화면 키기
        _cM.PlayGame();
        _bM.PlayGame();
        SetCamPlay(); // 게임 카메라 조정
    }
    /// <summary>
    /// Grows the camera by 0.1 every 0.01 s until it reaches playOthoSize. Example: from 9.5 to 12
    /// takes 25 steps. The step can overshoot by up to 0.1. Leaving the play panel snaps back to
    /// the main size.
    /// </summary>
    void SetCamPlay() // 게임 카메라 조정
    {
        if(playPanel.activeSelf) // 플레이 씬일 때만
        {
            if (Camera.main.orthographicSize < playOthoSize)
            {
                Camera.main.orthographicSize += 0.1f;
                Invoke("SetCamPlay", 0.01f);
            }
        }
        else // 현재 씬이 아니면
        {
            Camera.main.orthographicSize = mainOthoSize;
        }
    }

    /// <summary>
    /// The capture starts before the revive or result UI appears, so the screenshot shows the final
    /// play frame with the score. The revive or result decision is delayed by 1 s.
    /// </summary>
    public void GameOver() // 게임오버시
    {
        if (saveLoad.soundOn)
        {
            resultSound.Play(); // 게임오버 FX
        }

        _bM.GameOver();

        StartCoroutine(CaptureCorutine()); // 공유 스크린샷 따는 코루틴
        gameOverFlag = true; // 게임오버 플래그

        Invoke("GameOver2", 1f); // 게임오버 연결 함수
    }

    /// <summary>
    /// Runs once per game over. It waits for the end of the frame so the render texture holds the
    /// finished frame and the score text set above.
    /// </summary>
    IEnumerator CaptureCorutine() // 캡쳐 한번 어차피 맨 마지막 프레임에 붙여넣어지기 때문에 한번만 콜
    {
        shareScoreText.text = "SCORE " + _cM.score.ToString(); // 스샷 쳐질곳에 스코어 넣어주기
        yield return new WaitForEndOfFrame();
        if (captureTexture != null) Destroy(captureTexture); // 이전 캡쳐 텍스쳐 해제
        captureTexture = GetRTPixels(captureCamera.targetTexture); // 캡쳐 시행 전역변수에 캡쳐잡아넣기
    }

    /// <summary>
    /// Reads pixels from rt into a new texture and restores the previous active render texture, so
    /// other rendering is not redirected. A new texture is made on each call.
    /// </summary>
    public static Texture2D GetRTPixels(RenderTexture rt) // 캡쳐 하는 코드
    {

        RenderTexture currentActiveRT = RenderTexture.active;

        RenderTexture.active = rt;

        Texture2D tex = new Texture2D(rt.width, rt.height);
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        tex.Apply();

        RenderTexture.active = currentActiveRT;
        return tex;
    }

    public void ShareScreenShotUsingShareSheet() // sns 공유 (단어 복붙, 사진 복붙, 링크 복붙 이런것 등 가능)
    {
        var _shareSheet = new ShareSheet();
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            _shareSheet.Text = "#CATBAKERY #빵굽는고양이 " + '\n' + "MY SCORE " + _cM.score.ToString();
        }
        else
        {
            _shareSheet.Text = "#CATBAKERY " + '\n' + "MY SCORE " + _cM.score.ToString();
        }
        // Shares the texture from the last game over. Before any game over it is whatever was
        // assigned in the inspector.
        _shareSheet.AttachImage(captureTexture);

        NPBinding.UI.SetPopoverPointAtLastTouchPosition();
        NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
    }

    private void FinishedSharing(eShareResult _result)
    {
        Debug.Log("Finished sharing");
        Debug.Log("Share Result = " + _result);
    }

    /// <summary>
    /// The best score is saved and reported before the result panel is shown, because
    /// checkAchievePlay in showResultPanel reads bestscore for score unlocks.
    /// </summary>
    private void GameOver2() // 게임오버 연결 함수
    {
        if (saveLoad.bestscore < _cM.score) // 최고 점수 갱신
        {
            saveLoad.bestscore = _cM.score;
            saveLoad.Save();
            SendLeaderboardData();
            DrawBestScore();
        }
        // Only one revive per round: showContinuePanel sets reviveFlag, and only InitScene clears
        // it.
        if (reviveFlag) // 한 번 쓴 부활이라면 바로 결과창 보여줌
        {
            showResultPanel();
        }
        else // 한번도 쓴 적이 없는 부활이라면 부활 팝업 보여줌
        {
            showContinuePanel();
        }

    }

    void DrawBestScore() // 최고 점수 그림
    {
        for (int i = 0; i < topScoreNumText.Length; i++)
        {
            topScoreNumText[i].text = saveLoad.bestscore.ToString();
        }
    }

    public void showResultPanel() // 결과창 보여줌
    {
        resultScoreText.text = _cM.score.ToString(); // 결과창 점수 쳐줌

        playPanel.SetActive(false); // 게임창 숨김
        continuePanel.SetActive(false); // 이어하기 1 숨김
        continuePanel2.SetActive(false); // 이어하기 2 숨김

        resultPanel.SetActive(true); // 결과창 보여줌

        // playCount goes up whenever the result screen opens, so a round that ends is counted once
        // whatever path led here.
        saveLoad.playCount++; // 플레이횟수 증가

        // The coin bonus button appears every fifth finished round. Example: rounds 5, 10, 15.
        if (saveLoad.playCount % 5 == 0) // 코인 보상버튼 0으로 나눠지면 보여줌 (5의 배수가 될 때 마다)
        {
            coinBonusBtn.SetActive(true);
        }

        saveLoad.Save();
        checkAchievePlay(); // 업적 체크
    }

    public void CoinUp(int addAmount) // 코인 더해주기 (saveload에 함수 만들어서 거기서 계산중)
    {
        saveLoad.CoinUpSave(addAmount);
        DrawCoin();
    }

    void showContinuePanel() // 이어하기1 보여줌
    {
        // The flag is set when the offer is shown, not when it is used, so declining the revive
        // also uses up the chance.
        reviveFlag = true;
        playPanel.SetActive(false);
        continuePanel.SetActive(true);
    }

    public void ReviveEvent() // 부활 하기
    {
        _cM.RevivePlayer();
        _bM.ReviveGame();
        // Clearing gameOverFlag lets the pause popup open again during the revived round.
        gameOverFlag = false;

        continuePanel.SetActive(false);
        continuePanel2.SetActive(false);
        continue2Btn.SetActive(false); // 연결된 광고 버튼들 끄기
        playPanel.SetActive(true);
        saveLoad.reviveCount++; // 부활사용 횟수 증가
        saveLoad.Save(); // 저장
    }

    public void showPausePanel() // 일시정지 창 열기
    {
        // Pausing is blocked between game over and the next round or revive, so the back key
        // cannot freeze time over the result flow.
        if (gameOverFlag) // 혹시나 게임오버 일때는 보여지지 않음
            return;
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        pausePanel.SetActive(true);
        _cM.pauseFlag = true; // 플로피 멈추기
        Time.timeScale = 0f; // 시간 멈추기
    }

    public void hidePausePanel() // 일시정지 창 닫기
    {
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        pausePanel.SetActive(false);
        _cM.pauseFlag = false;
        Time.timeScale = 1f;
    }

    public void showOptionPanel() // 옵션 창 띄우기
    {
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        optionPanel.SetActive(true);
    }
    public void hideOptionPanel() // 옵션 창 닫기
    {
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        optionPanel.SetActive(false);
    }
    public void showSelectPanel() // 게임 메인 플레이어 선택 창
    {
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        selectPanel.SetActive(true);
        refreshCatGroup();
        refreshAccGroup();
    }
    public void hideSelectPanel() // 플레이어 선택창 닫기
    {
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        selectPanel.SetActive(false);
        saveLoad.Save();
    }
    /// <summary>
    /// Indices 4 to 6 are the attendance-day cats; playerAchieveNum[i] is the number of days
    /// needed. Unlocks are queued in achievedList and shown one popup at a time.
    /// </summary>
    public void checkAchieveMain() // 메인 업적 체크 (출석 일수만 체크 중)
    {
        for (int i = 4; i < 7; i++)
        {
            if ((!saveLoad.player_opened[i]) && (saveLoad.attendanceCount >= (int)playerAchieveNum[i]))
            {
                achievedList.Add(i);
                saveLoad.player_opened[i] = true;
                // The lambda captures the loop variable i; the callback may run after the loop has
                // moved on, so the logged id can use a different index than the reported one. The
                // reported id has no underscore while the logged text has one.
                NPBinding.GameServices.ReportProgressWithGlobalID("CatBakery_Played" + ((int)playerAchieveNum[i]).ToString(), 100, (bool _status, string _error) =>
                {
                    if (_status == true)
                    {
                        Debug.Log(string.Format("Request to report progress of achievement with GID= {0} finished successfully.", "CatBakery_Played_" + ((int)playerAchieveNum[i]).ToString()));
                    }
                    else
                    {
                        Debug.Log(string.Format("Request to report progress of achievement with GID= {0} failed.", "CatBakery_Played_" + ((int)playerAchieveNum[i]).ToString()));
                        Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
                    }
                });
            }
        }
        if (achievedList.Count > 0) // 달성한 업적이 아직 있다면
        {
            showAchievePanel();
            saveLoad.Save();
        }
    }
    /// <summary>
    /// Cat index ranges: 1–3 play count, 4–6 attendance (handled in checkAchieveMain), 7–8 revive
    /// count, 9–11 best score. Index 0 is never checked here. The same ranges set the condition
    /// text in showPlayerConditionPopup.
    /// </summary>
    public void checkAchievePlay() // 인게임 업적 체크 (플레이 판 수, 부활 횟수, 최고 점수)
    {
        for (int i = 1; i < 12; i++)
        {
            if(i <= 3)
            {
                if ((!saveLoad.player_opened[i]) && (saveLoad.playCount >= (int)playerAchieveNum[i]))
                {
                    achievedList.Add(i);
                    saveLoad.player_opened[i] = true;
                    NPBinding.GameServices.ReportProgressWithGlobalID("CatBakery_Played" + ((int)playerAchieveNum[i]).ToString(), 100, (bool _status, string _error) =>
                    {
                        if (_status == true)
                        {
                            Debug.Log(string.Format("Request to report progress of achievement with GID= {0} finished successfully.", "CatBakery_Played_" + ((int)playerAchieveNum[i]).ToString()));
                        }
                        else
                        {
                            Debug.Log(string.Format("Request to report progress of achievement with GID= {0} failed.", "CatBakery_Played_" + ((int)playerAchieveNum[i]).ToString()));
                            Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
                        }
                    });
                }
            }
            else if(i<=6) // 이 사이는 출석일 업적 (메인에서 체크)
            {
                continue;
            }
            else if(i<=8)
            {
                if ((!saveLoad.player_opened[i]) && (saveLoad.reviveCount >= (int)playerAchieveNum[i]))
                {
                    achievedList.Add(i);
                    saveLoad.player_opened[i] = true;
                    NPBinding.GameServices.ReportProgressWithGlobalID("CatBakery_Revived" + ((int)playerAchieveNum[i]).ToString(), 100, (bool _status, string _error) =>
                    {
                        if (_status == true)
                        {
                            Debug.Log(string.Format("Request to report progress of achievement with GID= {0} finished successfully.", "CatBakery_Revived_" + ((int)playerAchieveNum[i]).ToString()));
                        }
                        else
                        {
                            Debug.Log(string.Format("Request to report progress of achievement with GID= {0} failed.", "CatBakery_Revived_" + ((int)playerAchieveNum[i]).ToString()));
                            Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
                        }
                    });
                }
            }
            else
            {
                if ((!saveLoad.player_opened[i]) && (saveLoad.bestscore >= (int)playerAchieveNum[i]))
                {
                    achievedList.Add(i);
                    saveLoad.player_opened[i] = true;
                    NPBinding.GameServices.ReportProgressWithGlobalID("CatBakery_Score" + ((int)playerAchieveNum[i]).ToString(), 100, (bool _status, string _error) =>
                    {
                        if (_status == true)
                        {
                            Debug.Log(string.Format("Request to report progress of achievement with GID= {0} finished successfully.", "CatBakery_Score_" + ((int)playerAchieveNum[i]).ToString()));
                        }
                        else
                        {
                            Debug.Log(string.Format("Request to report progress of achievement with GID= {0} failed.", "CatBakery_Score_" + ((int)playerAchieveNum[i]).ToString()));
                            Debug.Log(string.Format("Error= {0}.", _error.GetPrintableString()));
                        }
                    });
                }
            }
        }
        if (achievedList.Count > 0)
        {
            saveLoad.Save();
            showAchievePanel();
        }
    }
    /// <summary>
    /// Shows the first queued unlock and removes it; hideAchievePanel shows the next. Requires
    /// achievedList to be non-empty.
    /// </summary>
    public void showAchievePanel() // 업적 달성 팝업
    {
        int unlockNum = achievedList[0]; // 이번에 해금된 플레이어
        achievePanel.SetActive(true); // 업적 달성 팝업
        // The popup starts from scale zero so the scale tween plays from nothing to full size each
        // time.
        achievePanel.transform.localScale = Vector3.zero;
        iTween.ScaleTo(achievePanel, iTween.Hash("scale", Vector3.one, "time", 0.5f)); // 팝업 연출
        playerUnlockImg.sprite = _cM.playerIdleSpArray[unlockNum]; // 플레이어 이미지 빵 해금된 플레이어 모습으로
        achievedList.RemoveAt(0); // 이번에 해금된 플러이어는 업적 달성 라스트에서 없앰
    }

    public void hideAchievePanel() // 업적 달성 팝업 닫기
    {
        achievePanel.SetActive(false);
        if (achievedList.Count > 0) // 업적 달성한 애가 더 남으면 또 보여줌
        {
            showAchievePanel();
        }
    }

    public void showCatGroup() // 플레이어 선택하는 곳 (거기서 플레이어 탭)
    {
        catGroup.SetActive(true);
        accGroup.SetActive(false);
    }
    /// <summary>
    /// Each cat entry expects child 1 as the selected mark and child 3 as the lock. Index i must
    /// exist in player_opened for every child. A locked entry leaves its selected mark untouched.
    /// </summary>
    public void refreshCatGroup() // 플레이어 선택하는 곳 리프래시
    {

        for (int i = 0; i < catContents.childCount; i++)
        {
            if (saveLoad.player_opened[i])
            {
                catContents.GetChild(i).GetChild(3).gameObject.SetActive(false); // lockbtn false
                if (saveLoad.currentPlayer == i)
                {
                    catContents.GetChild(i).GetChild(1).gameObject.SetActive(true); // selectedbtn true
                }
                else
                {
                    catContents.GetChild(i).GetChild(1).gameObject.SetActive(false); // selectedbtn false
                }
            }
            else
            {
                catContents.GetChild(i).GetChild(3).gameObject.SetActive(true); // lockbtn true
            }
        }
    }
    /// <summary>
    /// Tapping the current cat closes the panel, an unlocked cat switches to it, and a locked cat
    /// shows its unlock condition.
    /// </summary>
    public void selectPlayer(int targetNum) // 플레이어 선택 누름
    {
        if (saveLoad.currentPlayer == targetNum) // 현재 플레이어 누른 거면
        {
            hideSelectPanel(); // 팝업 끄기
        }
        else if (saveLoad.player_opened[targetNum]) // 누른 플레이어가 이미 해금된 플레이어면
        {
            _cM.SetPlayer(targetNum); // 플레이어 변경
            refreshCatGroup(); // 리프레쉬
        }
        else
        {
            showPlayerConditionPopup(targetNum); // 플레이어 해금 조건 팝업
        }
    }
    public void showPlayerConditionPopup(int targetNum) // 해금 조건 팝업 보여주기
    {
        // The stored text has literal backslash-n pairs; they are turned into real line breaks
        // here.
        playerMainText.text = playerMainTextArray[targetNum].Replace("\\n", "\n");

        if (targetNum <= 3)
        {
            playerSubText.text = saveLoad.playCount.ToString() + " times";
        }
        else if (targetNum <= 6)
        {
            playerSubText.text = saveLoad.attendanceCount.ToString() + " days";
        }
        else if (targetNum <= 8)
        {
            playerSubText.text = saveLoad.reviveCount.ToString() + " times";
        }
        else
        {
            playerSubText.text = "best " + saveLoad.bestscore.ToString();
        }
        playConditionPanel.SetActive(true);
    }

    public void hidePlayerConditionPopup() // 해금조건 팝업 숨기기
    {
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        playConditionPanel.SetActive(false);
    }
    /// <summary>
    /// Each accessory entry expects child 1 as the selected mark and child 2 as the buy button.
    /// </summary>
    public void refreshAccGroup() // 악세사리 만들기 / 선택하는 곳 그룹
    {

        for (int i = 0; i < accContents.childCount; i++)
        {
            if (saveLoad.acc_opened[i])
            {
                accContents.GetChild(i).GetChild(2).gameObject.SetActive(false); // buybtn false
                if (saveLoad.currentAcc == i)
                {
                    accContents.GetChild(i).GetChild(1).gameObject.SetActive(true); // selectedbtn true
                }
                else
                {
                    accContents.GetChild(i).GetChild(1).gameObject.SetActive(false); // selectedbtn false
                }
            }
            else
            {
                accContents.GetChild(i).GetChild(2).gameObject.SetActive(true); // buybtn true
            }
        }
    }
    public void selectAcc(int targetNum) // 악세사리 선택함
    {
        if (saveLoad.currentAcc == targetNum) // 현재 선택되어져 있는 악세사리라면 패널 끄기
        {
            hideSelectPanel();
        }
        else if (saveLoad.acc_opened[targetNum]) // 가지고 있는 악세사리면
        {
            _cM.SetAcc(targetNum); // 악세사리 세팅하고
            refreshAccGroup(); // 리프래시
        }
        else if (saveLoad.coin >= 1000) // 구매할 돈 충분하면
        {
            purchaseAccTargetNum = targetNum; // 구매하는 번호 전역변수에
            purchasePopupPanel.SetActive(true); // 구매 패널 띄우기
        }
        else // 구매할 돈 부족하면
        {
            nomoneyPopupPanel.SetActive(true); // 돈 없다고 패널 띄우기
        }
    }
    /// <summary>
    /// Takes the price without checking the balance again; the check happened in selectAcc when the
    /// popup opened.
    /// </summary>
    public void purchaseYes() // 얘는 구매 팝업 예스
    {
        saveLoad.coin -= 1000; // 1000 빼주기
        saveLoad.acc_opened[purchaseAccTargetNum] = true; // 해당 악세사리 오픈
        saveLoad.currentAcc = purchaseAccTargetNum; // 악세사리 바꿔주기
        saveLoad.Save(); // 저장
        _cM.SetAcc(); // 함수 실행
        refreshAccGroup(); // 리프래시
        hidePurchaseAcc(); // 팝업 숨김
        DrawCoin(); // 코인 리프래시
    }
    public void hidePurchaseAcc() // 구매여부 결정 팝업 숨기기
    {
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        purchasePopupPanel.SetActive(false);
    }
    public void hideNomoney() // 돈 없음 팝업 숨기기
    {
        if (saveLoad.soundOn)
        {
            buttonSound.Play();
        }
        nomoneyPopupPanel.SetActive(false);
    }
    public void showAccGroup()
    {
        catGroup.SetActive(false);
        accGroup.SetActive(true);
    }

    /// <summary>
    /// Grants 100 to 500 coins in steps of 100; Random.Range with ints excludes 6, so the
    /// multiplier is 1 to 5.
    /// </summary>
    public void rewardCoinEvent() // 보상 코인 주는 함수
    {
        int coinAmount = Random.Range(1, 6) * 100;
        saveLoad.coin += coinAmount;
        saveLoad.Save();
        DrawCoin(); // 코인 그리기
        addCoinText.gameObject.SetActive(true); // 보상으로 받은 코인 수 글씨 보여주기
        addCoinText.text = "+" + coinAmount.ToString(); // 보상으로 받은 코인 수 글씨
    }
}
