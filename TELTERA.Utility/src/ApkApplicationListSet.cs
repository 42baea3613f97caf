/*
 * Holds five public string constants, each equal to its own identifier, so callers can use these
 * names without repeating the literals.
 */
using System;  
  

  
using System.Xml.Serialization;  
  
using TELTERA.RadioFeatures.Consts;  

using TELTERA.Utility;  


 
  namespace TELTERA.Utility  
{  
  
 [Serializable]  
  
public sealed class ApkApplicationListSet  {  

        /// <summary>
        /// Const values are copied into calling assemblies at compile time, so changing any value
        /// here requires rebuilding those callers.
        /// </summary>
        public const string AppName = "AppName";  

        public const string AppLabel="AppLabel" ;  
        public const string VersionName="VersionName" ;  

        public const string VersionCode="VersionCode" ;  

        public  const string Size="Size" ;  
}}
