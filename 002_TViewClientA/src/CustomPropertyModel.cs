using System.ComponentModel;
using ActiproSoftware.Windows.Controls.Grids.PropertyData;

namespace TViewClient_A
{
    /// <summary>
    /// A property grid row for one property of an object, with the category, name, order and read-only state
    /// that the data factories give it.
    /// </summary>
    public class CustomPropertyModel : PropertyDescriptorPropertyModel
    {
        public CustomPropertyModel(object target, PropertyDescriptor propertyDescriptor) : base(target, propertyDescriptor)
        {
        }

        public string CustomCategory { get; set; }
        public string CustomDisplayName { get; set; }
        public int CustomSortOrder { get; set; }
        public bool? CustomIsValueReadOnly { get; set; }

        public override string Category { get { return CustomCategory ?? base.Category; } }
        public override string Name { get { return CustomDisplayName ?? base.Name; } }
        public override bool IsValueReadOnly { get { return CustomIsValueReadOnly ?? base.IsValueReadOnly; } }
    }
}
