using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's cat. Shows the chosen cat and accessory; in a round it falls under gravity and each
/// tap flaps it up. Leaving the play area, or a hit from BreadManager, ends the run once.
/// </summary>
public class CatManager : MonoBehaviour
{
    public BakingCatManager _gM;
    public SaveLoad saveLoad;
    public SpriteRenderer playerRenderer; // 플레이어 그림
    public Sprite[] playerIdleSpArray; // 플레이어별 기본 이미지
    public GameObject[] accObjs; // 악세사리들 (선택된 것만 보임)
    public Text scoreText; // 플레이 화면 점수
    public float gravity = -20f; // 중력
    public float flapSpeed = 8f; // 탭 했을 때 올라가는 속도
    public float topY = 12f; // 플레이 영역 위 끝
    public float bottomY = -12f; // 플레이 영역 아래 끝

    public int score; // 이번 판 점수
    public bool pauseFlag; // 일시정지 중이면 탭 무시
    public bool playing; // 플레이 중
    Vector3 startPos; // 시작 위치
    float speed; // 위아래 속도

    void Start()
    {
        startPos = transform.position;
    }

    void Update()
    {
        scoreText.text = score.ToString(); // 점수 그리기
        if (!playing || pauseFlag)
            return;
        if (Input.GetMouseButtonDown(0)) // 탭하면 위로
        {
            speed = flapSpeed;
        }
        speed += gravity * Time.deltaTime;
        transform.position = new Vector3(transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
        if (transform.position.y > topY || transform.position.y < bottomY) // 플레이 영역 벗어나면 게임오버
        {
            Crash();
        }
    }

    public void Crash() // 부딪힘 (한 판에 한 번만 게임오버)
    {
        if (!playing)
            return;
        playing = false;
        _gM.GameOver();
    }

    public void SetPlayer() // 선택된 플레이어 보여주기
    {
        playerRenderer.sprite = playerIdleSpArray[saveLoad.currentPlayer];
    }

    public void SetPlayer(int playerNum) // 플레이어 바꾸기
    {
        saveLoad.currentPlayer = playerNum;
        SetPlayer();
    }

    public void SetAcc() // 선택된 악세사리만 보여주기
    {
        for (int i = 0; i < accObjs.Length; i++)
        {
            accObjs[i].SetActive(i == saveLoad.currentAcc);
        }
    }

    public void SetAcc(int accNum) // 악세사리 바꾸기
    {
        saveLoad.currentAcc = accNum;
        SetAcc();
    }

    public void InitScene() // 처음 상태로
    {
        playing = false;
        score = 0;
        transform.position = startPos;
    }

    public void PlayGame() // 게임 시작
    {
        speed = 0f;
        playing = true;
    }

    public void RevivePlayer() // 부활: 시작 높이에서 멈춘 채로 다시 시작
    {
        transform.position = startPos;
        PlayGame();
    }
}
