namespace MelmeLin.Common
{
    using System;
    using System.ComponentModel.Design;

	/// <summary>
    /// Атрибут расширенных лицензий EAP.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class UseLicenseFeatureAttribute : System.Attribute
    {
        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="name">Имя лицензии</param>
		public UseLicenseFeatureAttribute(string name)
        {
            // The name is stored unchecked, so null or empty is kept as given; since AllowMultiple
            // is true, each mark on an element carries its own name.
            this.Name = name;
        }

        /// <summary>
        ///     Имя лицензии
        /// </summary>
        public string Name { get; set; }
    }
}
