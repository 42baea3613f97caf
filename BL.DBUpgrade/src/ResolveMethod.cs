/*
 * Wraps one resolver method and collects the set names from its NewSet attributes. It runs the
 * method by storing those names on the context, then invoking it with the context as its only
 * argument. The target passed is null, so the method must be static.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BL.DBUpgrade
{
    internal class ResolveMethod
    {
        private MethodInfo resolve;

        public ResolveMethod(MethodInfo methodInfo)
        {
            this.resolve = methodInfo;
            this.NewSets = new List<string>();
            foreach(var item in methodInfo.GetCustomAttributes(typeof(NewSetAttribute), true))
            {
                NewSetAttribute newSet = item as NewSetAttribute;
                this.NewSets.Add(newSet.Set);
            }
        }

        public List<string> NewSets { get; private set; }
        public bool HasNewSet { get { return this.NewSets.Any(); } }
        public void Run(ResolverConext context)
        {
            context.NewSetsCanCreate = this.NewSets;
            resolve.Invoke(null, new object[] { context });
        }
    }
}
