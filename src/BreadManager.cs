using UnityEngine;

/// <summary>
/// The breads of a round. They scroll towards the cat, each with a gap at a random height (its y);
/// one that leaves the screen comes back behind the last with a new gap. A bread passing the cat
/// outside its gap is a hit; inside, a point and a coin; near the gap's centre, PURRFECT as well.
/// </summary>
public class BreadManager : MonoBehaviour
{
    public BakingCatManager _gM;
    public CatManager _cM;
    public BonusScore bonusScore; // PURRFECT 글씨
    public Transform[] breads; // 빵들
    public float speed = 5f; // 빵 이동 속도
    public float spacing = 8f; // 빵 사이 간격
    public float firstX = 10f; // 첫 빵 위치
    public float leftX = -12f; // 화면 왼쪽 끝
    public float gapHalf = 3f; // 빈틈 반 높이
    public float perfectHalf = 0.5f; // PURRFECT 범위 반 높이
    public float gapRange = 6f; // 빈틈 높이 범위 (-gapRange ~ gapRange)
    public float clearDistance = 3f; // 부활할 때 고양이 앞에서 치워줄 거리
    bool moving; // 움직이는 중

    void Start()
    {
        InitScene();
    }

    void Update()
    {
        if (!moving)
            return;
        float catX = _cM.transform.position.x;
        foreach (Transform bread in breads)
        {
            float x = bread.position.x - speed * Time.deltaTime;
            bool passing = bread.position.x >= catX && x < catX; // 이번 프레임에 고양이를 지나감
            bread.position = new Vector3(x, bread.position.y, bread.position.z);
            if (passing)
            {
                PassCat(bread);
                if (!moving) // 부딪혀서 멈춤
                    return;
            }
            if (x < leftX) // 화면 밖으로 나가면 맨 뒤로
            {
                PlaceBread(bread, x + spacing * breads.Length);
            }
        }
    }

    void PassCat(Transform bread)
    {
        float distance = Mathf.Abs(_cM.transform.position.y - bread.position.y); // 빈틈 중앙에서 떨어진 거리
        if (distance > gapHalf) // 빈틈 밖이면 부딪힘
        {
            _cM.Crash();
            return;
        }
        _cM.score += 1;
        _gM.CoinUp(1);
        if (distance <= perfectHalf) // 빈틈 중앙이면 PURRFECT
        {
            _cM.score += bonusScore.bonusScore;
            bonusScore.SetScore(bonusScore.bonusScore);
            bonusScore.gameObject.SetActive(true);
        }
    }

    void PlaceBread(Transform bread, float x) // 빵 위치와 새 빈틈 높이
    {
        bread.position = new Vector3(x, Random.Range(-gapRange, gapRange), bread.position.z);
    }

    public void InitScene() // 빵 초기 위치로
    {
        moving = false;
        for (int i = 0; i < breads.Length; i++)
        {
            PlaceBread(breads[i], firstX + spacing * i);
        }
    }

    public void PlayGame()
    {
        moving = true;
    }

    public void GameOver()
    {
        moving = false;
    }

    public void ReviveGame() // 고양이 가까운 빵은 맨 뒤로 치우고 다시 움직임
    {
        foreach (Transform bread in breads)
        {
            if (bread.position.x < _cM.transform.position.x + clearDistance)
            {
                PlaceBread(bread, bread.position.x + spacing * breads.Length);
            }
        }
        moving = true;
    }
}
