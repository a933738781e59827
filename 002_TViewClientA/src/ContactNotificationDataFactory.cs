/*
 * Builds the list of entries a property grid shows for a TV2ContactNotificationSettings object,
 * choosing which properties appear, their order and their grouping. The contact fields and the
 * notification fields come first. Then each sensor in the object's sensorNofificationList adds one
 * entry, and each channel of that sensor adds six alert and alarm entries. Sensor and channel
 * entries are grouped by category strings built from the port number, the sensor name and the
 * channel type. Any other object is handled by the base descriptor factory.
 */
using System.Collections.Generic;

namespace TViewClient_A
{
    using ActiproSoftware.Windows.Controls.Grids.PropertyData;
    using ActiproSoftware.Windows.Controls.Grids;
    using System.ComponentModel;
    using TViewService;
    using TomsToolbox.Wpf.Composition.AttributedModel;

    class ContactNotificationDataFactory : TypeDescriptorFactory
    {
        /// <summary>
        /// Returns a fresh list for each call. Only the properties named here are listed, so any
        /// other property of these objects stays out of the grid.
        /// </summary>
        protected override System.Collections.Generic.IList<IPropertyModel> GetPropertyModels(object dataObject, ActiproSoftware.Windows.Controls.Grids.PropertyData.IDataFactoryRequest request)
        {

            TV2ContactNotificationSettings contactNotification;
            PropertyDescriptorCollection allPdc;

            // The as-cast yields null for null input and for every other type, and both cases fall
            // through to the base handling at the end.
            if ((contactNotification = dataObject as TV2ContactNotificationSettings) != null)
            {
                List<IPropertyModel> list = new List<IPropertyModel>();
                // The name lookup is case-sensitive and gives null when the object has no property
                // of that name.
                allPdc = TypeDescriptor.GetProperties(contactNotification);
                CustomPropertyModel pm;

                #region Configuration
                pm = new CustomPropertyModel(contactNotification, allPdc["ContactName"]);
                // The three contact fields are shown but cannot be edited in the grid.
                pm.CustomIsValueReadOnly = true;
                pm.CustomSortOrder = 1;
                list.Add(pm);

                pm = new CustomPropertyModel(contactNotification, allPdc["ContactPhone"]);
                pm.CustomIsValueReadOnly = true;
                pm.CustomSortOrder = 2;
                list.Add(pm);

                pm = new CustomPropertyModel(contactNotification, allPdc["ContactEmail"]);
                pm.CustomIsValueReadOnly = true;
                pm.CustomSortOrder = 3;
                list.Add(pm);

                // Sort orders 1 to 3 are used again here, and no CustomCategory is set on these
                // entries.
                pm = new CustomPropertyModel(contactNotification, allPdc["NotificationModeSetting"]);
                pm.CustomSortOrder = 1;
                list.Add(pm);

                pm = new CustomPropertyModel(contactNotification, allPdc["ACOn"]);
                pm.CustomSortOrder = 2;
                list.Add(pm);

                pm = new CustomPropertyModel(contactNotification, allPdc["ACOff"]);
                pm.CustomSortOrder = 3;
                list.Add(pm);

                
                pm = new CustomPropertyModel(contactNotification, allPdc["Review"]);
                pm.CustomSortOrder = 6;
                list.Add(pm);


                // A sensor with an empty channel list still adds its disconnect entry, and an
                // empty sensor list adds nothing after Review.
                foreach (SensorNotificationSettings sns in contactNotification.sensorNofificationList)
                {
                    // PdC for SensorNotificationSettings
                    PropertyDescriptorCollection sensorPdc = TypeDescriptor.GetProperties(sns);


                    pm = new CustomPropertyModel(sns, sensorPdc["SensorDisconnect"]);
                    pm.CustomSortOrder = 2;
                    // A sensor on port 3 named S goes in category "Port 3 S", so each sensor gets
                    // its own group.
                    pm.CustomCategory = "Port " + sns.PortNum.ToString() + " " + sns.SensorName;
                    list.Add(pm);
                    
                
                   
                    
                    foreach (ChannelNotificationSettings cns in sns.channelNofificationList)
                    {
                        // PdC for channelNotificationSettings

                        PropertyDescriptorCollection channelPdc = TypeDescriptor.GetProperties(cns);


                        pm = new CustomPropertyModel(cns, channelPdc["AlertLow"]);
                        pm.CustomSortOrder = 3;
                        // Each channel gets its own group below its sensor, for example "Port 3
                        // S:T" for a channel of type T. Its six entries share that string and are
                        // ordered 3 to 8.
                        pm.CustomCategory = "Port " + sns.PortNum.ToString() + " " + sns.SensorName + ":" + cns.channelType.ToString();
                        list.Add(pm);


                        pm = new CustomPropertyModel(cns, channelPdc["AlertHigh"]);
                        pm.CustomSortOrder = 4;
                        pm.CustomCategory = "Port " + sns.PortNum.ToString() + " " + sns.SensorName + ":" + cns.channelType.ToString()  ;
                        list.Add(pm);

                        pm = new CustomPropertyModel(cns, channelPdc["AlarmLowStart"]);
                        pm.CustomSortOrder = 5;
                        pm.CustomCategory = "Port " + sns.PortNum.ToString() + " " + sns.SensorName + ":" + cns.channelType.ToString();
                        list.Add(pm);

                        pm = new CustomPropertyModel(cns, channelPdc["AlarmHighStart"]);
                        pm.CustomSortOrder = 6;
                        pm.CustomCategory = "Port " + sns.PortNum.ToString() + " " + sns.SensorName + ":" + cns.channelType.ToString();
                        list.Add(pm);

                        pm = new CustomPropertyModel(cns, channelPdc["AlarmLowStop"]);
                        pm.CustomSortOrder = 7;
                        pm.CustomCategory = "Port " + sns.PortNum.ToString() + " " + sns.SensorName + ":" + cns.channelType.ToString();
                        list.Add(pm);

                        pm = new CustomPropertyModel(cns, channelPdc["AlarmHighStop"]);
                        pm.CustomSortOrder = 8;
                        pm.CustomCategory = "Port " + sns.PortNum.ToString() + " " + sns.SensorName + ":" + cns.channelType.ToString();
                        list.Add(pm);
                    }
                }
                #endregion
                // Sensor and channel entries follow in the same order as the lists they come from.
                return list;

            }
            return base.GetPropertyModels(dataObject, request);
        }
    }
}
