namespace Aladdin.CAPI.CSP {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Localizator {
        
        private static global::System.Resources.ResourceManager m_ResourceManager;
        
		static Localizator()
        {
            m_ResourceManager = new System.Resources.ResourceManager
				("Aladdin.CAPI.CSP.Message", typeof(Localizator).Assembly);
		}
        
        public static string GetString(string strName) { return m_ResourceManager.GetString(strName); }
    }
}
