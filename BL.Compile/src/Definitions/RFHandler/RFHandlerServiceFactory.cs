/*
 * Process-wide singleton that hands out one RFHandlerService per ProductFamily value. Lookups and
 * creation run under a single static lock, so concurrent first calls for the same family receive
 * the same instance. The key is the combined flag value, so a combination of families gets its own
 * service, separate from each single family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Definitions.RFHandler
{
    public sealed class RFHandlerServiceFactory
    {
        private Dictionary<ProductFamily, IRFHandlerService> _dictRFHandlerService = new Dictionary<ProductFamily, IRFHandlerService>();
        private static RFHandlerServiceFactory _rfHandlerServiceFactory = new RFHandlerServiceFactory();
        private static object myLock = new object();
        public static RFHandlerServiceFactory Instance { get { return _rfHandlerServiceFactory; } }

        public IRFHandlerService GetRFHandlerService(ProductFamily productFamily)
        {
            IRFHandlerService ret = null;

            lock (myLock)
            {
                // The inner lock re-enters the lock already held. The second check also runs under
                // that lock, so it always gives the same answer as the first.
                if (!_dictRFHandlerService.Keys.Contains(productFamily))
                {
                    lock (myLock)
                    {
                        if (!_dictRFHandlerService.Keys.Contains(productFamily))
                            ret = AddRFHandlerService(productFamily);
                        else
                            ret = _dictRFHandlerService[productFamily];
                    }
                }
                else
                    ret = _dictRFHandlerService[productFamily];
            }

            return ret;
        }

        /// <summary>
        /// Callers must hold myLock, because Dictionary is not safe for concurrent writes.
        /// </summary>
        private IRFHandlerService AddRFHandlerService(ProductFamily productFamily)
        {
            _dictRFHandlerService[productFamily] = new RFHandlerService(productFamily);
            return _dictRFHandlerService[productFamily];
        }
    }
}
