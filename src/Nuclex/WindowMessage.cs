namespace Nuclex
{
    /// <summary>Window messages for input language handling</summary>
    public static class WindowMessage
    {
        /// <summary>IMM activation state message</summary>
        public const int ImeSetContext = 0x0281;
        /// <summary>Language changed message</summary>
        public const int InputLanguageChange = 0x0051;
    }
}
