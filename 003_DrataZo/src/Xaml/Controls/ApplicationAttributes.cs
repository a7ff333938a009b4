using System;
using System.Reflection;

namespace DrataZo.Xaml.Controls
{
    internal static class ApplicationAttributes
    {
        /// <summary>
        /// These hold the attribute instances found during the scan and stay null when the entry
        /// assembly does not carry them.
        /// </summary>
        private static readonly Assembly _Assembly;
        private static readonly AssemblyTitleAttribute _Title;
        private static readonly AssemblyCompanyAttribute _Company;
        private static readonly AssemblyCopyrightAttribute _Copyright;
        private static readonly AssemblyProductAttribute _Product;

        private static Version _Version;

        public static string Title
        {
            get;
            private set;
        }

        public static string CompanyName
        {
            get;
            private set;
        }

        public static string Copyright
        {
            get;
            private set;
        }

        public static string ProductName
        {
            get;
            private set;
        }

        public static string Version
        {
            get;
            private set;
        }

        /// <summary>
        /// Every property is set to an empty string first, so a missing entry assembly, a missing
        /// attribute or any exception leaves empty text rather than null. Exceptions are swallowed.
        /// </summary>
        static ApplicationAttributes()
        {
            try
            {
                // Initialize property values
                ApplicationAttributes.Title = String.Empty;
                ApplicationAttributes.CompanyName = String.Empty;
                ApplicationAttributes.Copyright = String.Empty;
                ApplicationAttributes.ProductName = String.Empty;
                ApplicationAttributes.Version = String.Empty;

                // Get entry assembly
                _Assembly = Assembly.GetEntryAssembly();

                // When GetEntryAssembly returns null, the scan is skipped and every property stays
                // empty.
                if (_Assembly != null)
                {
                    // Get attributes
                    object[] attributes = _Assembly.GetCustomAttributes(false);
                    Type type;

                    foreach (object attribute in attributes)
                    {
                        // Compares exact types, so an attribute whose class derives from one of
                        // these is not picked up.
                        type = attribute.GetType();

                        if (type == typeof(AssemblyTitleAttribute))
                            _Title = (AssemblyTitleAttribute)attribute;

                        if (type == typeof(AssemblyCompanyAttribute))
                            _Company = (AssemblyCompanyAttribute)attribute;

                        if (type == typeof(AssemblyCopyrightAttribute))
                            _Copyright = (AssemblyCopyrightAttribute)attribute;

                        if (type == typeof(AssemblyProductAttribute))
                            _Product = (AssemblyProductAttribute)attribute;
                    }

                    _Version = _Assembly.GetName().Version;
                }

                if (_Title != null)
                    ApplicationAttributes.Title = _Title.Title;

                if (_Company != null)
                    ApplicationAttributes.CompanyName = _Company.Company;

                if (_Copyright != null)
                    ApplicationAttributes.Copyright = _Copyright.Copyright;

                if (_Product != null)
                    ApplicationAttributes.ProductName = _Product.Product;

                if (_Version != null)
                    ApplicationAttributes.Version = _Version.ToString();
            }
            catch { /* IGNORE EXCEPTIONS */ }
        }
    }
}
