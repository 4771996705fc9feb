/*
 * Finds lines of three or more equal tags on an 8 by 8 board. Both checks start at cell (x, y) of
 * the tag grid tl, count equal tags running both ways along the first index and then along the
 * second, and mark matched cells with 1 in db. The result struct is a value type, so the caller
 * gets a copy carrying the match type and size, while db and, for BlockDestroyCheck, the special
 * grid sc are changed in place. When the start cell has no line of three, the marks on both of its
 * lines are cleared again.
 */
using UnityEngine;

namespace MatchRule
{
    public class Match
    {
        /// <summary>
        /// The checks only ever set Straight or L, so Not appears only if the incoming struct
        /// already held it.
        /// </summary>
        public enum BlockMatchType
        {
            Not = 0,
            Straight = 1,
            L = 2,
        }

        public struct sBlockMatch2
        {
            public int x;
            public int y;
            public int cnt;
            public BlockMatchType type;
            public string tag;
			public bool SWAP;
        };

        /// <summary>
        /// Same scan and result as BlockDestroyCheck, but it writes no special codes and does not
        /// mark the start cell before counting.
        /// </summary>
        public static sBlockMatch2 BlockDestroyCheck1(sBlockMatch2 tmp_s, int[,] db, string[,] tl)
        {
            int x = tmp_s.x;
            int y = tmp_s.y;
            string tag = tmp_s.tag;


            // h_count runs along the first index and w_count along the second; both include the
            // start cell.
            int h_count = 1;

            bool h_plus = true;
            bool h_minus = true;

            // Walks outward both ways at once. Each side stops at the board edge or at the first
            // different tag, and the loop ends when both sides have stopped.
            for (int i = 1; i < 8; i++)
            {
                int plus = x - i;
                if (plus < 0) h_plus = false;
                if (h_plus)
                {
                    if (tag == tl[plus, y])
                    {
                        db[plus, y] = 1;
                        h_count++;
                    }
                    else
                    {
                        h_plus = false;
                    }
                }

                int minus = x + i;
                if (minus > 7) h_minus = false;
                if (h_minus)
                {
                    if (tag == tl[minus, y])
                    {
                        db[minus, y] = 1;
                        h_count++;
                    }
                    else
                    {
                        h_minus = false;
                    }
                }

                if (!h_plus && !h_minus) break;

            }



            int w_count = 1;

            bool w_plus = true;
            bool w_minus = true;

            for (int i = 1; i < 8; i++)
            {
                int plus = y - i;
                if (plus < 0) w_plus = false;
                if (w_plus)
                {
                    if (tag == tl[x, plus])
                    {
                        db[x, plus] = 1;
                        w_count++;
                    }
                    else
                    {
                        w_plus = false;
                    }
                }

                int minus = y + i;
                if (minus > 7) w_minus = false;
                if (w_minus)
                {
                    if (tag == tl[x, minus])
                    {
                        db[x, minus] = 1;
                        w_count++;
                    }
                    else
                    {
                        w_minus = false;
                    }
                }

                if (!w_plus && !w_minus) break;

            }
            // Two crossing lines of three or more. If either line has five or more, the result is
            // Straight, sized by the longer line; otherwise it is L, with the shared cell counted
            // once. So 3 and 3 give L with 5, and 5 and 3 give Straight with 5.
            if (h_count > 2 && w_count > 2)
            {
                if (h_count > 4 || w_count > 4)
                {
                    tmp_s.type = BlockMatchType.Straight;
                    tmp_s.cnt = h_count < w_count ? w_count : h_count;
                }
                else
                {
                    tmp_s.type = BlockMatchType.L;
                    tmp_s.cnt = h_count + w_count - 1;
                }

                db[x, y] = 1;
                return tmp_s;
            }

            // Here w_count is always below 3, since the crossing case returned above. The whole
            // second-index line through x is therefore cleared, removing this scan's partial marks
            // together with any marks earlier calls left on that line, and then the start cell is
            // marked again.
            if (h_count > 2)
            {
                tmp_s.type = BlockMatchType.Straight;
                tmp_s.cnt = h_count;

                for (int i = 0; i < 8; i++)
                {
                    if (w_count < 3)
                        db[x, i] = 0;

                }
                db[x, y] = 1;
                return tmp_s;
            }
            // The mirror case: the only line runs along the second index, so the first-index line
            // through y is cleared.
            if (w_count > 2)
            {
                tmp_s.type = BlockMatchType.Straight;
                tmp_s.cnt = w_count;
                for (int i = 0; i < 8; i++)
                {
                    if (h_count < 3)
                        db[i, y] = 0;
                }
                db[x, y] = 1;
                return tmp_s;
            }


            // No line of three: every 1 on both lines through the start cell is cleared, which
            // also removes marks that earlier calls left there; cells holding any other value are
            // kept.
            for (int i = 0; i < 8; i++)
            {
                if (db[x, i] == 1)
                    db[x, i] = 0;
            }
            for (int i = 0; i < 8; i++)
            {
                if (db[i, y] == 1)
                    db[i, y] = 0;
            }
            return tmp_s;
        }

        /// <summary>
        /// sc gets a code for the start cell: 6 for any line of five or more, 5 for two crossing
        /// lines shorter than five, and 4 for a single line of four. A plain line of three leaves
        /// sc as it was.
        /// </summary>
        public static sBlockMatch2 BlockDestroyCheck(sBlockMatch2 tmp_s, int[,] db, string[,] tl,int[,] sc)
        {

            int x = tmp_s.x;
            int y = tmp_s.y;
            string tag = tmp_s.tag;

            #region x측 검사
            // Unlike BlockDestroyCheck1, the start cell is marked before counting, and the
            // no-match path at the end clears it along with the rest.
            db[x, y] = 1;
            int h_count = 1;

            bool h_plus = true;
            bool h_minus = true;

            for (int i = 1; i < 8; i++)
            {
                int plus = x - i;
                if (plus < 0) h_plus = false;
                if (h_plus)
                {
                    if (tag == tl[plus, y])
                    {
                        db[plus, y] = 1;
                        h_count++;
                    }
                    else
                    {
                        h_plus = false;
                    }
                }

                int minus = x + i;
                if (minus > 7) h_minus = false;
                if (h_minus)
                {
                    if (tag == tl[minus, y])
                    {
                        db[minus, y] = 1;
                        h_count++;
                    }
                    else
                    {
                        h_minus = false;
                    }
                }

                if (!h_plus && !h_minus) break;

            }

            #endregion


            #region y측 검사

            int w_count = 1;

            bool w_plus = true;
            bool w_minus = true;

            for (int i = 1; i < 8; i++)
            {
                int plus = y - i;
                if (plus < 0) w_plus = false;
                if (w_plus)
                {
                    if (tag == tl[x, plus])
                    {
                        db[x, plus] = 1;
                        w_count++;
                    }
                    else
                    {
                        w_plus = false;
                    }
                }

                int minus = y + i;
                if (minus > 7) w_minus = false;
                if (w_minus)
                {
                    if (tag == tl[x, minus])
                    {
                        db[x, minus] = 1;
                        w_count++;
                    }
                    else
                    {
                        w_minus = false;
                    }
                }

                if (!w_plus && !w_minus) break;

            }
            #endregion


            if (h_count > 2 && w_count > 2)
            {
                if (h_count > 4 || w_count > 4)
                {
                    tmp_s.type = BlockMatchType.Straight;
                    tmp_s.cnt = h_count < w_count ? w_count : h_count;
                }
                else
                {
                    tmp_s.type = BlockMatchType.L;
                    tmp_s.cnt = h_count + w_count - 1;
                }
            }

            if (h_count > 2 && w_count > 2)
            {
                if (h_count > 4 || w_count > 4)
                {
                    tmp_s.type = BlockMatchType.Straight;
                    tmp_s.cnt = h_count < w_count ? w_count : h_count;
                    sc[x,y] = 6;
                }
                else
                {
                    tmp_s.type = BlockMatchType.L;
                    tmp_s.cnt = h_count + w_count - 1;
                    sc[x, y] = 5;
                }

                db[x, y] = 1;
                return tmp_s;
            }

            if (h_count > 2)
            {
                tmp_s.type = BlockMatchType.Straight;
                tmp_s.cnt = h_count;

                for (int i = 0; i < 8; i++)
                {
                    if (w_count < 3)
                        db[x, i] = 0;

                }
                db[x, y] = 1;

                // A single line of four with no crossing line gives Straight with cnt 4 and sc
                // code 4.
                if (h_count > 4)
                {
                    sc[x, y] = 6;
                }
                else if (h_count > 3)
                {
                    sc[x, y] = 4;
                }
                return tmp_s;
            }
            if (w_count > 2)
            {
                tmp_s.type = BlockMatchType.Straight;
                tmp_s.cnt = w_count;
                for (int i = 0; i < 8; i++)
                {
                    if (h_count < 3)
                        db[i, y] = 0;
                }
                db[x, y] = 1;
                if (w_count > 4)
                {
                    sc[x, y] = 6;
                }
                else if (w_count > 3)
                {
                    sc[x, y] = 4;
                }
                return tmp_s;
            }

            // This also clears the start cell, which was marked at the top.
            for (int i = 0; i < 8; i++)
            {
                if (db[x, i] == 1)
                    db[x, i] = 0;
            }
            for (int i = 0; i < 8; i++)
            {
                if (db[i, y] == 1)
                    db[i, y] = 0;
            }

            // x, y, tag and SWAP come back unchanged; cnt and type keep their incoming values when
            // no match is found.
            return tmp_s;
        }
    }
}
