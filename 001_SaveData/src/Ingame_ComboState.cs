/*
 * Keeps six combo rows, one per block type, and arranges the visible ones on screen. Start builds
 * the rows parked to the side. SetState copies new counts and scores into them, and StateSort then
 * hides rows below _ViewCount, shows rows that have just reached it and moves the shown rows so
 * they fill slots from the top. index maps each screen slot to a row, and SORTFLAG keeps one sort
 * from running inside another.
 */
using UnityEngine;
using MatchRule;

public class Ingame_ComboState : MonoBehaviour 
{
    public GameObject _Info_obj;    // 인포 오브젝트
    /// <summary>
    /// Row j always holds block type j, because Start and both SetState methods only ever give type
    /// j to row j.
    /// </summary>
    Ingame_ComboInfo[] _InfoList = new Ingame_ComboInfo[6]; // 스크립트 컴포 배열

    public Vector3 _StartPos;   // 시작 위치
    public Vector3 _NextPos;    // 다음 자식 포문 시작위치
    public string[] _ColorList = new string[6];   // 색상코드 리스트
    Vector3 tmp_v = default(Vector3);
    Vector3 tmp_v2 = default(Vector3);

    public int[] index = new int[6]; //정렬된 배열
    bool SORTFLAG = false;
    public int _ViewCount = 10; //뷰로 넘어갈 카운트기준점

    public float _Indicator_Duration = 0.2f;

    void Start()
    {
        for (int i = 0; i < 6; i++)
        {
            index[i] = i;
            GameObject tmp = Instantiate(_Info_obj) as GameObject;
            _InfoList[i] = tmp.GetComponent<Ingame_ComboInfo>();
            _InfoList[i].transform.parent = this.transform;

            // Each row starts at the parking spot: shifted by _NextPos.x in x and placed one slot
            // past the six slots in y.
            tmp_v.x = _StartPos.x + _NextPos.x;
            tmp_v.y = _StartPos.y + _NextPos.y * 6;
            _InfoList[i].transform.localPosition = tmp_v;
            _InfoList[i].transform.localScale = Vector3.one;
            // Colours are given only here; later updates pass null and keep them.
            _InfoList[i].GetComponent<Ingame_ComboInfo>().InfoSet((Ingame_ComboInfo.ComboInfo_BlockType)i, 0, 0, _ColorList[i]);
            _InfoList[i].gameObject.SetActive(false);
        }
    }


    public void SetState(int[,] _CheckCombo)
    {
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                if ((int)_InfoList[j]._Type == i)
                {
                    // Row j reads its combo count and score from row j of _CheckCombo, in the
                    // columns MatchType.CNT and MatchType.SCORE.
                    _InfoList[j].GetComponent<Ingame_ComboInfo>().InfoSet((Ingame_ComboInfo.ComboInfo_BlockType)j, _CheckCombo[j, (int)MatchType.CNT], _CheckCombo[j, (int)MatchType.SCORE], null);
                }
            }
        }

        StateSort();
    }

    public void StateSort()
    {
        if (!SORTFLAG)
        {
            SORTFLAG = true;
        }
        else
        {
            return;
        }

        for (int i = 0; i < 6; i++)
        {
            // First pass: a row below _ViewCount, or the potion row, starts sliding out, and its
            // slot is swapped with the first later row that should be shown. With _ViewCount 10
            // and counts of shield 12, bow 3, poison 15 and 0 for the rest, slot 1 swaps bow for
            // poison, giving index 0, 2, 1, 3, 4, 5, so poison takes slot 1.
            if (_InfoList[index[i]]._Count < _ViewCount || index[i] == (int)Ingame_ComboInfo.ComboInfo_BlockType.potion)   // 넘어간 인포 페이드 아웃
            {
                tmp_v.x = _StartPos.x + _NextPos.x;
                tmp_v.y = _InfoList[index[i]].transform.localPosition.y;
                tmp_v2.x = _StartPos.x + _NextPos.x;
                tmp_v2.y = _StartPos.y + _NextPos.y * 6;
                _InfoList[index[i]].InfoHide(tmp_v, tmp_v2, _Indicator_Duration);

                for (int j = i + 1; j < 6; j++)  // i이후 인포들의 인덱스 한칸씩 땡기기 첫번째번 예외 사항 존재
                {
                    if (_InfoList[index[j]]._Count >= _ViewCount && index[j] != (int)Ingame_ComboInfo.ComboInfo_BlockType.potion)
                    {
                        int tmp = index[i];
                        index[i] = index[j];
                        index[j] = tmp;
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < 6; i++)
        {
            // The potion row is never shown.
            if (index[i] != (int)Ingame_ComboInfo.ComboInfo_BlockType.potion)
            {
                if (_InfoList[index[i]]._Count < _ViewCount && _InfoList[index[i]].gameObject.activeInHierarchy)   //넘어갈(이미 드랍된) 인포 인덱스 정렬
                {
                    tmp_v.x = _StartPos.x + _NextPos.x;
                    tmp_v.y = _InfoList[index[i]].transform.localPosition.y;
                    tmp_v2.x = _StartPos.x + _NextPos.x;
                    tmp_v2.y = _StartPos.y + _NextPos.y * 6;
                    _InfoList[index[i]].InfoHide(tmp_v, tmp_v2, _Indicator_Duration);
                }
                else
                {
                    // The view animation fires for a hidden type whose count has reached _ViewCount.
                    if (_InfoList[index[i]]._Count >= _ViewCount && !_InfoList[index[i]].gameObject.activeInHierarchy) //처음 보이는 인포 이펙트
                    {
                        tmp_v.x = _StartPos.x + _NextPos.x;
                        tmp_v.y = _StartPos.y + _NextPos.y * i;
                        // A newly shown row jumps to its slot at the parked x, then slides to
                        // _StartPos.x while it fades in.
                        _InfoList[index[i]].transform.localPosition = tmp_v;
                        tmp_v.x = _StartPos.x;
                        tmp_v.y = _StartPos.y + _NextPos.y * i;
                        _InfoList[index[i]].InfoView(tmp_v, _Indicator_Duration);
                    }
                    // x 값이 인포가 전부 드랍된 후에 보이는 인포들의 변경된 인덱스로 시각정렬
                    if (_InfoList[index[i]].transform.localPosition.x == _StartPos.x)
                    {
                        // Rows already at _StartPos.x are settled, so only their y moves to the
                        // slot that index now gives them. A row still sliding in is not at that x
                        // yet and keeps its own tween.
                        tmp_v.x = _StartPos.x;
                        tmp_v.y = _StartPos.y + _NextPos.y * i;
                        TweenPosition.Begin(_InfoList[index[i]].gameObject, _Indicator_Duration, tmp_v);
                    }
                }
            }
        }

        // Released here so the next update can sort again.
        SORTFLAG = false;
    }


    public void SetState(int type, int combo, int score)
    {
        for (int i = 0; i < 6; i++)
        {
            if ((int)_InfoList[i]._Type == type)
            {
                // A type outside 0 to 5 matches no row, so nothing changes and no sort runs.
                _InfoList[type].InfoSet((Ingame_ComboInfo.ComboInfo_BlockType)type, combo, score, null);
                StateSort();
            }
        }
    }

}
