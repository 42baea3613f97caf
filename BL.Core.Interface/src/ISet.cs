/*
 * Node that can take children and carries an active value setter constraint.
 */
using System.Collections.Generic;
using System.ServiceModel;

namespace BL.Core.Interface
{ 
    [ServiceContract]
    public interface ISet : INode
    {
        void AddChild(INode child);

        ConsMethodInfo ConActiveValueSetter { get; }
    }
}
