/*
 * A BaseObject node whose SubValues hold its child nodes for the tree.
 */
using System.Collections.ObjectModel;

namespace ControlSoftware.ViewModels
{
    public class ValueObject : BaseObject
    {
        public ObservableCollection<BaseObject> SubValues { get; set; }
    }
}
