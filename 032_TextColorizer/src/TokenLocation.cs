/*
 * A character range in the text: start offset and length.
 */
namespace TextColorizer
{
    public class TokenLocation
    {
        public int Start;
        public int Length;

        public TokenLocation(int s, int l)
        {
            Start = s;
            Length = l;
        }
    }
}
