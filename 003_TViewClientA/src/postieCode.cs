using System.Collections.Generic;
using System.ComponentModel;
using ActiproSoftware.Windows.Controls.Grids.PropertyData;

namespace TViewClient_A
{
    /// <summary>
    /// Sort comparer that lifts the "Information" category to the top and leaves all other ordering
    /// to the base comparer.
    /// </summary>
    internal class SettingsPropertyGridSorting : DataModelSortComparer
    {
        public override int Compare(IDataModel x, IDataModel y)
        {
            // Keeps the "Information" category ahead of every other item; two "Information"
            // categories compare equal so the ordering stays consistent both ways.
            if (x is ICategoryModel && x.Name == "Information")
            {
                if (y is ICategoryModel && y.Name == "Information")
                    return 0;
                return -1;
            }
            // Mirror of the check above, so the result does not depend on which argument is the
            // "Information" category.
            if (y is ICategoryModel && y.Name == "Information") 
                return 1;
            return base.Compare(x, y);
        }
    }

    /// <summary>
    /// Builds the grid rows for a contact's notification settings by hand, so only the named
    /// properties appear and sensor and channel rows get their own categories.
    /// </summary>
    internal class ContactNotificationDataFactory : TypeDescriptorFactory
    {
        /// <summary>
        /// Any object that is not a TV2ContactNotificationSettings falls back to the default
        /// descriptor-based models.
        /// </summary>
        protected override IList<IPropertyModel> GetPropertyModels(object dataObject, IDataFactoryRequest request)
        {
            TV2ContactNotificationSettings cns = dataObject as TV2ContactNotificationSettings;
            if (cns != null)
            {
                List<IPropertyModel> propertyModels = new List<IPropertyModel>();

                PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(cns);

                CustomPropertyModel c;
                c = new CustomPropertyModel(cns, propertyDescriptors["NotificationModeSetting"]);
                c.CustomSortOrder = 1;
                propertyModels.Add(c);
                c = new CustomPropertyModel(cns, propertyDescriptors["ACOn"]);
                c.CustomSortOrder = 2;
                propertyModels.Add(c);
                c = new CustomPropertyModel(cns, propertyDescriptors["ACOff"]);
                c.CustomSortOrder = 3;
                propertyModels.Add(c);
                // Sort order 6 leaves room after ACOn and ACOff; sort orders only rank rows that
                // share a category.
                c = new CustomPropertyModel(cns, propertyDescriptors["Review"]);
                c.CustomSortOrder = 6;
                propertyModels.Add(c);

                foreach(SensorNotificationSettings sns in cns.sensorNofificationList)
                {
                    PropertyDescriptorCollection sensorPropertyDescriptors = TypeDescriptor.GetProperties(sns);

                    c = new CustomPropertyModel(sns, sensorPropertyDescriptors["SensorDisconnect"]);
                    c.CustomSortOrder = 2;
                    // One category per sensor, for example "Port 3 Probe" when PortNum is 3 and
                    // SensorName is "Probe"; sensors with the same port and name share a category.
                    c.CustomCategory = "Port " + sns.PortNum + " " + sns.SensorName;
                    propertyModels.Add(c);
                    // A sensor with an empty channel list shows only its disconnect row.
                    foreach (ChannelNotificationSettings chns in sns.channelNofificationList) 
                    {
                        PropertyDescriptorCollection channelPropertyDescriptors = TypeDescriptor.GetProperties(chns);

                        c = new CustomPropertyModel(chns, channelPropertyDescriptors["AlertLow"]);
                        c.CustomSortOrder = 3;
                        // Each channel gets its own category under the sensor, such as "Port 3
                        // Probe:Temperature", and all six alert and alarm rows use that same
                        // string.
                        c.CustomCategory = "Port " + sns.PortNum + " " + sns.SensorName + ":" + chns.channelType;                       
                        propertyModels.Add(c);
                        c = new CustomPropertyModel(chns, channelPropertyDescriptors["AlertHigh"]);
                        c.CustomSortOrder = 4;
                        c.CustomCategory = "Port " + sns.PortNum + " " + sns.SensorName + ":" + chns.channelType;
                        propertyModels.Add(c);
                        c = new CustomPropertyModel(chns, channelPropertyDescriptors["AlarmLowStart"]);
                        c.CustomSortOrder = 5;
                        c.CustomCategory = "Port " + sns.PortNum + " " + sns.SensorName + ":" + chns.channelType;
                        propertyModels.Add(c);
                        c = new CustomPropertyModel(chns, channelPropertyDescriptors["AlarmHighStart"]);
                        c.CustomSortOrder = 6;
                        c.CustomCategory = "Port " + sns.PortNum + " " + sns.SensorName + ":" + chns.channelType;
                        propertyModels.Add(c);
                        c = new CustomPropertyModel(chns, channelPropertyDescriptors["AlarmLowStop"]);
                        c.CustomSortOrder = 7;
                        c.CustomCategory = "Port " + sns.PortNum + " " + sns.SensorName + ":" + chns.channelType;
                        propertyModels.Add(c);
                        c = new CustomPropertyModel(chns, channelPropertyDescriptors["AlarmHighStop"]);
                        c.CustomSortOrder = 8;
                        c.CustomCategory = "Port " + sns.PortNum + " " + sns.SensorName + ":" + chns.channelType;
                        propertyModels.Add(c);
                    }
                }
                return propertyModels;
            }
            else
                return base.GetPropertyModels(dataObject, request);
       }
    }     
}
