/*
 * A plain data holder: a character value, its characterType and a used flag, each behind a get/set
 * property that stores the value without checks.
 */
namespace GameDemo
{
    public class Character
    {
        bool isused;
        public bool IsUsed{
            get{ return isused;}
            set{ isused =value;}
        }
        characterType charatertype;

        public characterType CharaterType
        {
            get { return charatertype; }
            set { charatertype = value; }
        }
        private char chars;

        public char Chars
        {
            get { return chars; }
            set { chars = value; }
        }
    }
}
