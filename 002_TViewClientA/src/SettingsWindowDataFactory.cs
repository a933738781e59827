using ActiproSoftware.Windows.Controls.Grids.PropertyData;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TViewClient_A
{
    /// <summary>
    /// This "hack" is the class used to write the text of the properties class to the left side of the property grid
    /// and replace the default property descriptions with the custom ones defined in the settings popup window class.
    /// Used in the child window to node editor prop grid
    /// </summary>
    class SettingsWindowDataFactory : TypeDescriptorFactory
    {
        /// <summary>
        /// Exactly these seven properties are listed, in this order, and nothing else on
        /// SettingsProperties is shown. Each name must match the property name exactly, including
        /// the lower-case credential and smtp names. The collection indexer returns null for a name
        /// with no match.
        /// </summary>
        protected override IList<IPropertyModel> GetPropertyModels(object dataObject, IDataFactoryRequest request)
        {
            // Cast the object being passed to the data factory so we can use it.
            SettingsProperties dataObj = dataObject as SettingsProperties;

            // Create the list of IPropertyModel we'll be retuning.
            List<IPropertyModel> finalizedModels = new List<IPropertyModel>();

            // Get the names of the CLR properties from the type descriptor model; these names
            // will match the underlying Settings instance's properties
            PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(dataObj);

            // We use these to create new custom property models, which basically acts as a decorator
            // for the PropertyDescriptor instances in the collection above.

            // For all CLR properties in the PropertyDescriptorCollection create a CustomPropertyModel.
            CustomPropertyModel property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["ServerIPAddress"]);
            finalizedModels.Add(property);
            property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["ServerPort"]);
            finalizedModels.Add(property);
            property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["credentialEmail"]);
            finalizedModels.Add(property);
            property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["credentialPassword"]);
            finalizedModels.Add(property);
            property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["smtpClient"]);
            finalizedModels.Add(property);
            property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["smtpPort"]);
            finalizedModels.Add(property);
            property = new CustomPropertyModel(dataObj, propertyDescriptorCollection["ChannelViewInF"]);
            finalizedModels.Add(property);
            return finalizedModels;
        }
    }
}
