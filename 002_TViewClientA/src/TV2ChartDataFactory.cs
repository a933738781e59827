using ActiproSoftware.Windows.Controls.Grids.PropertyData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace TViewClient_A
{
    /// <summary>
    /// This is 'hack' to set the name of the chart being edited property grid title/category.
    /// The "data factory" override is used to build the data being displayed.
    /// It is intended to replace the child window from V1.0
    /// </summary>
    class TV2ChartDataFactory : TypeDescriptorFactory
    {
        /// <summary>
        /// Only SensorDataViewModel gets this custom list; any other object falls through to the
        /// default models. Only properties added to finalizedModels appear, in the categories and
        /// sort orders set here.
        /// </summary>
        protected override IList<IPropertyModel> GetPropertyModels(object dataObject, IDataFactoryRequest request)
        {
            SensorDataViewModel dataObj = dataObject as SensorDataViewModel;
            if (dataObj != null)
            {
                // This merges the built-in type descriptor model with our own custom models.
                bool multi_sensor = true;

                string Ch0 = "";
                string Ch1 = "";
                string Ch1category = "";

                bool temp = false;

                // Create the list of IPropertyModel we'll be retuning.
                List<IPropertyModel> finalizedModels = new List<IPropertyModel>();

                // Get the names of the CLR properties from the type descriptor model; these names
                // will match the underlying Settings instance's properties
                PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(dataObj);

                // We use these to create new custom property models, which basically acts as a decorator
                // for the PropertyDescriptor instances in the collection above.

                // For all CLR properties in the PropertyDescriptorCollection create a CustomPropertyModel.
                CustomPropertyModel property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["CurrentChart"]);
                // CurrentChart must hold a bool or this cast throws. When it is true, AlarmVisible
                // is left out of the grid.
                bool no_filter = (bool)property.Value;

                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["SensorName"]);
                property.CustomIsValueReadOnly = true;
                property.CustomSortOrder = 1;
                finalizedModels.Add(property);

                // Chan0Type is never added to the list. Its value only supplies the channel name,
                // the temperature flag and the channel-one category.
                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["Chan0Type"]);
                property.CustomIsValueReadOnly = true;
                property.CustomSortOrder = 2;
                // This is an exact, case-sensitive match. Only this value makes TempType appear
                // below.
                if (property.Value.ToString().Equals("TEMPERATURE"))
                {
                    temp = true;
                }                
                Ch0 = property.Value.ToString();
                // For example, Chan0Type "TEMPERATURE" gives the category "Channel 1: TEMPERATURE
                // Settings". A null Chan0Type throws on ToString.
                string Ch0category = "Channel 1: " + Ch0 + " Settings";
                property.CustomCategory = Ch0category;

                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["Chan1Type"]);
                property.CustomIsValueReadOnly = true;
                property.CustomSortOrder = 3;
                // An empty Chan1Type marks a single-channel sensor. All channel-two rows below are
                // then skipped, and Ch1category stays empty.
                if (property.Value.ToString().Equals(""))
                {
                    multi_sensor = false;
                }
                else
                {
                    Ch1 = property.Value.ToString();
                    Ch1category = "Channel 2: " + Ch1 + " Settings";
                    property.CustomCategory = Ch1category;
                }

                
                // For all CLR properties in the PropertyDescriptorCollection create a CustomPropertyModel.
                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["Chan0Visible"]);
                property.CustomDisplayName = Ch0 + " Visibility";
                property.CustomCategory = Ch0category;
                property.CustomSortOrder = 1;
                finalizedModels.Add(property);

                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["Chan1Visible"]);
                property.CustomSortOrder = 1;
                property.CustomDisplayName = Ch1 + " Visibility";
                property.CustomCategory = Ch1category;
                // This model is always built but is added only for two-channel sensors.
                if(multi_sensor)
                    finalizedModels.Add(property);

                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["OverrideChan0Scale"]);
                property.CustomCategory = Ch0category;
                property.CustomSortOrder = 2;
                finalizedModels.Add(property);

                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["Chan0MinViewLimit"]);
                property.CustomCategory = Ch0category;
                // Sort order ranks rows within a category, so here the max limit (3) sorts above
                // the min limit (4).
                property.CustomSortOrder = 4;
                finalizedModels.Add(property);

                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["Chan0MaxViewLimit"]);
                property.CustomCategory = Ch0category;
                property.CustomSortOrder = 3;
                finalizedModels.Add(property);

                if (multi_sensor)
                {
                    property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["OverrideChan1Scale"]);
                    property.CustomSortOrder = 1;
                    property.CustomCategory = Ch1category;
                    finalizedModels.Add(property);

                    property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["Chan1MinViewLimit"]);
                    property.CustomSortOrder = 2;
                    property.CustomCategory = Ch1category;
                    finalizedModels.Add(property);

                    property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["Chan1MaxViewLimit"]);
                    property.CustomSortOrder = 3;
                    property.CustomCategory = Ch1category;
                    finalizedModels.Add(property);
                }

                // No category is set, so this row stays outside the channel categories.
                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["AlarmVisible"]);
                if(!no_filter)
                    finalizedModels.Add(property);

                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["TempType"]);
                // TempType sits under channel one because only Chan0Type decides whether it is
                // shown.
                property.CustomCategory = Ch0category;
                if(temp)
                    finalizedModels.Add(property);

                // AlarmZoneState is shown for every sensor, whatever the channel count or chart
                // filter.
                property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["AlarmZoneState"]);
                finalizedModels.Add(property);

                return finalizedModels;
            }

            // If the type of object parameter passed in to this method is not our type, just create the default
            // property models using the base method.
            return base.GetPropertyModels(dataObject, request);
        }
    }
}
