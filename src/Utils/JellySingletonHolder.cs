namespace PirateKings.Utils
{
    /// <summary>
    /// One shared instance of TImplementation, made on first use.
    /// </summary>
    public static class JellySingletonHolder<TInterface, TImplementation> where TImplementation : TInterface, new()
    {
        private static TInterface _instance;

        public static TInterface Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TImplementation();
                }
                return _instance;
            }
        }
    }
}
