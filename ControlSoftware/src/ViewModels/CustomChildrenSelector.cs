/*
 * Tells the DevExpress tree which nodes have children. A ValueObject supplies its SubValues, and
 * null or any other item is treated as a leaf.
 */
using DevExpress.Xpf.Grid;
using System.Collections;
using System.Collections.Generic;

namespace ControlSoftware.ViewModels
{
    public class CustomChildrenSelector : IChildNodesSelector
    {
        public IEnumerable SelectChildren(object item)
        {
            if (item is not null)
            {
                if(item is not ValueObject)
                {
                    return null;
                }
                return ((ValueObject)item).SubValues;
            }
            return null;
        }
    }
}
