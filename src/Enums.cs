/*
 * Card suits and ranks, the board areas a card can be in, a location marker, a record of a single
 * move, and a score change with its screen position. ACE is 0 and KING is 12 in Value.
 */
using System.Collections.Generic;
using System.Linq;

    public enum Suit { Spade, Heart, Club, Diamond };

    public enum Value { ACE, TWO, THREE, FOUR, FIVE, SIX, SEVEN, EIGHT, NINE, TEN, JACK, QUEEN, KING };

    public enum Where { No, STOCK, WASTE, FOUNDATION, TABLEAU, CNT };

    public struct WhereWithIndex
    {
        public Where where;
        public int index;
        public bool isValid;

        /// <summary>
        /// The argument is ignored, so this always builds an invalid marker with index -1 and where
        /// set to CNT.
        /// </summary>
        public WhereWithIndex(bool valid)
        {
            isValid = false;
            index = -1;
        where = Where.CNT;
    }
    };

    public struct Event
    {
        // sorce
        public Where from;
        public int fromTag;

        public Where to;
        public int toTag;

        public System.Collections.Generic.List<Card> list;

        public int tag;
        public int score;

        /// <summary>
        /// tag1 is ignored and tag is always set to -1, while each Event gets its own new list.
        /// </summary>
        public Event(int tag1 = -1)
        {
            from = Where.No;
            fromTag = -1;
            to = Where.No;
            toTag = -1;
            list = new System.Collections.Generic.List<Card>();
            tag = -1;
            score = 0;
        }
    };
public struct ScoreVariable
{
    public int amount;
    public UnityEngine.Vector3 pos;
    public bool isLocal;
    public bool isFromScoreText;
    public ScoreVariable(int _amount, UnityEngine.Vector3 _pos, bool _islocal, bool _isfromscoretext)
    {
        amount = _amount;
        pos = _pos;
        isLocal = _islocal;
        isFromScoreText = _isfromscoretext;
    }
}
