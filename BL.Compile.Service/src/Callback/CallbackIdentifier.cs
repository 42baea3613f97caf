/*
 * Describes which product families, compared as bit flags, and which CP version a registered
 * callback applies to. It also decides whether two such descriptions collide and whether a
 * registered one serves a request. An empty CPVersion on the registered side stands for any
 * version.
 */
using BL.Compile.Definitions;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
namespace BL.Compile.Service.Callback
{
    class CallbackIdentifier
    {
        internal ProductFamily ProductFamily { get; set; }
        internal string CPVersion { get; set; }

        /// <summary>
        /// Used when registering: two identifiers collide when they share a family bit and either
        /// both lack a version or VersionHelper finds their versions overlapping.
        /// </summary>
        internal bool IsOverlapped(CallbackIdentifier cbID)
        {
            if ((ProductFamily & cbID.ProductFamily) == 0) return false;

            return ((string.IsNullOrEmpty(this.CPVersion) && string.IsNullOrEmpty(cbID.CPVersion))
                    || VersionHelper.IsVersionOverlapped(this.CPVersion, cbID.CPVersion));
        }
        internal bool IsMatched(CallbackIdentifier cbID)
        {
            if (!string.IsNullOrEmpty(this.CPVersion) && !VersionHelper.IsMatchedVersion(this.CPVersion, cbID.CPVersion))
            {
                return false;
            }

            if ((ProductFamily & cbID.ProductFamily) == 0) 
                return false;

            return true;
        }

        /// <summary>
        /// Works like IsMatched, except that a registered version which VersionHelper treats as the
        /// baseline for the requested family's minimal supported version also matches, whatever
        /// version was requested.
        /// </summary>
        internal bool IsMatched_CheckBaseline(CallbackIdentifier cbID)
        {
            string baselineVersion = CompileServiceHelper.GetMinimalSupportedVersion(cbID.ProductFamily);
            
            if (!string.IsNullOrEmpty(this.CPVersion) && !VersionHelper.IsBaselineVersion(this.CPVersion, baselineVersion)
                                                  && !VersionHelper.IsMatchedVersion(this.CPVersion, cbID.CPVersion))
            {
                return false;
            }

            if ((ProductFamily & cbID.ProductFamily) == 0) 
                return false;

            return true;
        }

        /// <summary>
        /// An empty version of its own matches any request that has a version; if both versions are
        /// empty, it throws.
        /// </summary>
        internal bool IsVersionMatch(CallbackIdentifier cbID)
        {
            if (string.IsNullOrEmpty(this.CPVersion))
            {
                if (string.IsNullOrEmpty(cbID.CPVersion))
                {
                    throw new Exception("internal error");
                }
                return true;
            }

            return VersionHelper.IsMatchedVersion(this.CPVersion, cbID.CPVersion);
        }
    }
    
}
