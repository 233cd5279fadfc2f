namespace jalrofen.analytics
{
    /// <summary> An exception report: message, error code, the exception and the stack where it was reported. </summary>
    class excrep
    {
        public string mssg { get; set; }
        public string code { get; set; }
        public excp exce { get; set; }
        /// <summary>
        /// Separate from exce.stk: this is where the report was made, not where the exception was
        /// thrown.
        /// </summary>
        public string stk { get; set; }
    }
}
