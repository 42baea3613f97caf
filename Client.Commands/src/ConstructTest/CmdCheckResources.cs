/*
 * Checks the RFErrorResources table against the CPSErrorCodes enum and shows two reports in modal
 * ResultWindow dialogs: enum names with no resource string, and resource keys that match no enum
 * name. The other methods work on quoted phrases inside error messages. CheckRFResrouce looks up a
 * phrase as a value in RFResources and returns its key. CreateNewResourceFile rewrites messages so
 * matched phrases become {{key}} placeholders in a new resx file, and CheckRFErrorResrouce writes
 * logs of duplicate message values and of messages containing double quotes. Resource sets are
 * read for CultureInfo.CurrentCulture, with fallback to parent cultures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Client.Controller;
using System.Resources;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using RFResourceRepository;
using Pritatro.Common.CustomException;
using System.Text.RegularExpressions;
using System.IO;

namespace Client.Commands.ConstructTest
{
    public class CmdCheckResources : IMenuCommand
    {
  
        #region IMenuCommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            // Collects enum names that have no string in the error resources, together with their
            // numeric values for the report.
            List<ErrorCodeMessage> errorCodeMsgLst = new List<ErrorCodeMessage>();
            string[] cPSErrorCodeStrs = Enum.GetNames(typeof(CPSErrorCodes));
            foreach (var item in cPSErrorCodeStrs)
            {
                CPSErrorCodes error = (CPSErrorCodes)Enum.Parse(typeof(CPSErrorCodes), item);
                // GetString returns null when no resource with that key exists for the current
                // culture or its parents.
                if (RFErrorResources.ResourceManager.GetString(item) == null)
                {
                    errorCodeMsgLst.Add(new ErrorCodeMessage(item, (int)error));
                }
            }
            // The header puts the count between two runs of dashes; for example, 3 missing names
            // give a dash line with 3 in the middle.
            string errorMsg = "No resource items:" + "\n---------------------------" + errorCodeMsgLst.Count + "-----------------------------------" + "\n";
            foreach (var item in errorCodeMsgLst)
            {
                errorMsg = errorMsg + item.ErrorCodeName + "  --  " + item.ErrorCodeValue + "\n";
            }
            ResultWindow result = new ResultWindow(errorMsg);
            // ShowDialog blocks, so the second report appears only after the first window closes.
            result.ShowDialog();

            List<string> cPSErrorCodeList = cPSErrorCodeStrs.ToList<string>();
            List<string> cPSUnusedErrorCodeList = new List<string>();
            IDictionary resourceList = RFErrorResources.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true);
            foreach (DictionaryEntry item in resourceList)
            {
                // Keys are matched to enum names case-sensitively; Exists scans the whole name
                // list for each key.
                if (!cPSErrorCodeList.Exists(i => i.Equals(item.Key.ToString())))
                {
                    cPSUnusedErrorCodeList.Add(item.Key.ToString());
                }
            }
            errorMsg = "No used resources:" + "\n---------------------------" + cPSUnusedErrorCodeList.Count + "-----------------------------------" + "\n";
            foreach (var item in cPSUnusedErrorCodeList)
            {
                errorMsg = errorMsg + item + "\n";
            }
            ResultWindow result2 = new ResultWindow(errorMsg);
            result2.ShowDialog();
        }
        private void CheckRFErrorResrouce()
        {
            // Holds messages whose key is empty but whose text contains quoted phrases.
            List<string> noKeydHasValue= new List<string>();
            // Groups messages containing double quotes by the first part of their key, or under
            // "Others" when the key does not split into exactly four parts.
            Dictionary<string, Dictionary<string, string>> queteValueDic = new Dictionary<string, Dictionary<string, string>>();
            List<SameResource> sameValue = new List<SameResource>();
            // Maps the first key seen for each distinct value; later keys with the same value go
            // into sameValue.
            Dictionary<string, string> comparDic = new Dictionary<string, string>();
            IDictionary resourceList = RFErrorResources.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true);
            foreach (DictionaryEntry item in resourceList)
            {
                string key = item.Key.ToString();
                // Newlines are removed first, so two messages that differ only by line breaks
                // count as the same value.
                string value = item.Value.ToString().Replace("\n", "");

                if (value.Contains('"'))
                {
                    // The lazy pattern matches each shortest double-quoted run, so a message
                    // holding "A" and "B" yields two matches rather than one spanning both.
                    string pattern = "\".+?\"";
                    var ms = Regex.Matches(value, pattern);
                    foreach (Match m in ms)
                    {
                        CheckRFResrouce(m.Value);
                        if (string.IsNullOrEmpty(key))
                        { noKeydHasValue.Add(value + ":::" + m.Value); }
                    }


                    string pre = "Others";
                    var arry = key.Split('_');
                    // Example: key X_Y_Z_W splits into four parts and is grouped under X, while
                    // key X_Y goes to Others.
                    if (arry.Count() == 4)
                    {
                        pre = arry[0];
                    }
                    if (!queteValueDic.ContainsKey(pre))
                    {
                        queteValueDic.Add(pre, new Dictionary<string, string>());
                    }
                    queteValueDic[pre].Add(key, value);
                }
                if (comparDic.ContainsValue(value))
                {
                    var firstPair = comparDic.First(i => i.Value == value);
                    var sr = sameValue.Find(i => i.value.Equals(value));
                    // The first duplicate creates the group with both the earlier key and this
                    // key, and later duplicates add only their own; keys K1, K2 and K3 sharing one
                    // value give one group listing all three.
                    if (sr == null)
                    {
                        sr = new SameResource { value = value };
                        sr.Keys.Add(firstPair.Key);
                        sr.Keys.Add(key);
                        sameValue.Add(sr);
                    }
                    else
                    {
                        sr.Keys.Add(key);
                    }
                }
                else
                {
                    comparDic.Add(key, value);
                }

            }

            FolderBrowserDialog fileDialog = new FolderBrowserDialog();
            fileDialog.SelectedPath = Environment.CurrentDirectory;
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // Both logs go into the chosen folder; nothing is written if the dialog is
                // cancelled.
                StreamWriter sw = new StreamWriter(fileDialog.SelectedPath + "\\RFError_SameValue.log");
                foreach (var r in sameValue)
                {
                    sw.WriteLine("Value: " + r.value);
                    sw.WriteLine("Keys:  ");
                    r.Keys.ForEach(i => sw.WriteLine("       " + i));
                    sw.WriteLine("----------------------------------------");
                }
                sw.Close();

                sw = new StreamWriter(fileDialog.SelectedPath + "\\RFError_QuoteValue.log");
                foreach (var p in queteValueDic)
                {
                    sw.WriteLine("Set:  " + p.Key);
                    foreach (var ps in p.Value)
                    {
                        sw.WriteLine("  Key:  " + ps.Key);
                        sw.WriteLine("  Value:" + ps.Value);
                    }
                    sw.WriteLine();
                }
                // Separates the grouped quoted messages from the empty-key entries that follow.
                sw.WriteLine("-------------------------------split------------------------------");
                foreach (var v in noKeydHasValue)
                { sw.WriteLine(v); }

                sw.Close();
            }
        }

        public void CreateNewResourceFile()
        {
            // The file name is relative, so the resx lands in the current working directory; Close
            // at the end writes it out.
            ResXResourceWriter newResource = new ResXResourceWriter("MyResources.resx");
            ResourceSet resourcesTest = RFErrorResources.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true);
             ResourceSet resourcesRF = RFResources.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true);

            // Keeps only the first key seen for each distinct value, so messages with duplicate
            // text appear once in the new file.
            Dictionary<object, object> uniqueResourceList = new Dictionary<object, object>();

            foreach (DictionaryEntry item in resourcesTest)
            {
                if (!uniqueResourceList.ContainsValue(item.Value))
                {
                    uniqueResourceList.Add(item.Key, item.Value);
                }
            }


            foreach (var item in uniqueResourceList)
            {
                string itemVal=item.Value.ToString();
                // Double-quoted phrases that match an RFResources value are replaced, quotes
                // included, by {{key}}.
                if (itemVal.Contains("\""))
                {
                    string pattern = "\".+?\"";
                    var ms = Regex.Matches(itemVal, pattern);
                    foreach (Match m in ms)
                    {
                       string key= CheckRFResrouce(m.Value);
                       if (!string.IsNullOrEmpty(key))
                       {
                          // Replace swaps every occurrence of the matched text, not just this
                          // match.
                          itemVal= itemVal.Replace(m.Value, "{{" + key + "}}");
                       }
                    }
                     
                }
                // Runs after the double-quote pass, so single-quoted phrases are found in the
                // already rewritten text.
                if (itemVal.Contains("'"))
                {
                    string pattern = "'.+?'";
                    var ms = Regex.Matches(itemVal, pattern);
                    foreach (Match m in ms)
                    {
                        string key = CheckRFResrouce(m.Value);
                        if (!string.IsNullOrEmpty(key))
                        {
                            itemVal = itemVal.Replace(m.Value, "{{" + key + "}}");
                        }
                    }
                }
                newResource.AddResource(item.Key.ToString(), itemVal);
            }
            newResource.Close();
        }

        /// <summary>
        /// Strips one pair of surrounding single quotes and every double quote, then returns the
        /// key of the first RFResources entry whose value equals the result, or an empty string
        /// when none matches; for example, 'abc' is looked up as abc.
        /// </summary>
        public string CheckRFResrouce(string value)
        {
            // Requiring a length above one stops a lone quote character from reaching Substring
            // with a negative length.
            if (value.Length > 1 && value.StartsWith("'") && value.EndsWith("'"))
            {
                value = value.Substring(1, value.Length - 2);
            }
            value = value.Replace("\"", "");
            foreach (DictionaryEntry item in RFResources.ResourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true))
            {
                if (item.Value.Equals(value))
                {
                    return item.Key.ToString();
                }
            }
            return string.Empty;
        }
        #endregion
    }
    /// <summary>
    /// Pairs an enum member name with its numeric value for the missing-resource report.
    /// </summary>
    public class ErrorCodeMessage
    {
        public string ErrorCodeName;
        public int ErrorCodeValue;
        public ErrorCodeMessage(string name, int value)
        {
            this.ErrorCodeName = name;
            this.ErrorCodeValue = value;
        }

    }
    /// <summary>
    /// One group of resource keys whose messages share the same text.
    /// </summary>
    public class SameResource
    {
        public SameResource()
        {
            this.Keys = new List<string>();
        }
        public List<string> Keys { get; set; }
        public string value { get; set; }
    }
}
