using UnityEngine;

/// <summary>
/// The player's progress and settings, kept in PlayerPrefs. Load reads every field back and Save
/// writes them all; with nothing saved, cat 0 and accessory 0 are the only ones open and chosen.
/// </summary>
public class SaveLoad : MonoBehaviour
{
    public int bestscore; // 최고 점수
    public int coin; // 코인
    public int playCount; // 플레이 횟수
    public int reviveCount; // 부활 횟수
    public int attendanceCount; // 출석 일수
    public System.DateTime lastPlayDate; // 마지막 접속 날짜
    public bool firstPlay; // 처음 플레이
    public bool musicOn; // 음악
    public bool soundOn; // 효과음
    public bool removeAd; // 광고 제거 구매
    public bool[] player_opened = new bool[12]; // 플레이어 해금
    public bool[] acc_opened; // 악세사리 보유 (악세사리 갯수만큼)
    public int currentPlayer; // 선택된 플레이어
    public int currentAcc; // 선택된 악세사리

    public void Load() // 불러오기
    {
        bestscore = PlayerPrefs.GetInt("bestscore", 0);
        coin = PlayerPrefs.GetInt("coin", 0);
        playCount = PlayerPrefs.GetInt("playCount", 0);
        reviveCount = PlayerPrefs.GetInt("reviveCount", 0);
        attendanceCount = PlayerPrefs.GetInt("attendanceCount", 0);
        // With no date saved it is today, so the first launch counts its day through firstPlay only.
        lastPlayDate = new System.DateTime(long.Parse(PlayerPrefs.GetString("lastPlayDate", System.DateTime.Now.Date.Ticks.ToString())));
        firstPlay = GetBool("firstPlay", true);
        musicOn = GetBool("musicOn", true);
        soundOn = GetBool("soundOn", true);
        removeAd = GetBool("removeAd", false);
        for (int i = 0; i < player_opened.Length; i++)
        {
            player_opened[i] = GetBool("player_opened" + i, i == 0); // 0번만 처음부터 열림
        }
        for (int i = 0; i < acc_opened.Length; i++)
        {
            acc_opened[i] = GetBool("acc_opened" + i, i == 0);
        }
        currentPlayer = PlayerPrefs.GetInt("currentPlayer", 0);
        currentAcc = PlayerPrefs.GetInt("currentAcc", 0);
    }

    public void Save() // 저장
    {
        PlayerPrefs.SetInt("bestscore", bestscore);
        PlayerPrefs.SetInt("coin", coin);
        PlayerPrefs.SetInt("playCount", playCount);
        PlayerPrefs.SetInt("reviveCount", reviveCount);
        PlayerPrefs.SetInt("attendanceCount", attendanceCount);
        PlayerPrefs.SetString("lastPlayDate", lastPlayDate.Ticks.ToString());
        SetBool("firstPlay", firstPlay);
        SetBool("musicOn", musicOn);
        SetBool("soundOn", soundOn);
        SetBool("removeAd", removeAd);
        for (int i = 0; i < player_opened.Length; i++)
        {
            SetBool("player_opened" + i, player_opened[i]);
        }
        for (int i = 0; i < acc_opened.Length; i++)
        {
            SetBool("acc_opened" + i, acc_opened[i]);
        }
        PlayerPrefs.SetInt("currentPlayer", currentPlayer);
        PlayerPrefs.SetInt("currentAcc", currentAcc);
        PlayerPrefs.Save();
    }

    public void CoinUpSave(int addAmount) // 코인 더하고 저장
    {
        coin += addAmount;
        Save();
    }

    bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
