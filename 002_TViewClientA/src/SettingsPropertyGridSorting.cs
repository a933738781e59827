/*
 * Sorts property grid entries so that a category named "Information" always comes before any other
 * entry.
 */
namespace TViewClient_A
{
    using ActiproSoftware.Windows.Controls.Grids.PropertyData;

    class SettingsPropertyGridSorting : DataModelSortComparer
    {
        public override int Compare(IDataModel x, IDataModel y)
        {

            ICategoryModel categoryModelX = x as ICategoryModel;
            ICategoryModel categoryModelY = y as ICategoryModel;

            if (categoryModelX != null && categoryModelX.Name == "Information")
            {
                // Two Information categories compare equal.
                if (categoryModelY != null && categoryModelY.Name == "Information") return 0;

                return -1;
            }
            if (categoryModelY != null && categoryModelY.Name == "Information") return 1;




            // All other pairs use the base ordering.
            return base.Compare(x, y);
        }
    }
}
