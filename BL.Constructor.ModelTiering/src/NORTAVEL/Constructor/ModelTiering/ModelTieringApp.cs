/*
 * Keeps one shared list of license identifiers; assigning new contents refills that same list
 * under a static lock.
 */
using System.Collections.Generic;

namespace NORTAVEL.Constructor.ModelTiering
{
    public class ModelTieringApp
    {
        static IList<string> curAppLicenses = new List<string>();
        static object sync = new object();
        /// <summary>
        /// Список Идентификаторов лицензий (логов) текущего приложения
        /// </summary>
        public static IList<string> CurAppLicenses
        {
            get
            {
                lock (sync)
                {
                    // Returns the very list instance that the setter refills, so a reference taken
                    // earlier sees later assignments.
                    return curAppLicenses;
                }
            }
            set
            {
                lock (sync)
                {
                    // Clearing comes first, so assigning null leaves the list empty.
                    curAppLicenses.Clear();
                    if (value != null)
                        foreach (var item in value)
                        {
                            curAppLicenses.Add(item);
                        }
                }
            }
        }

    }
}
