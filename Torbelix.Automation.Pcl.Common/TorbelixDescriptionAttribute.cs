/*
 * Defines an attribute that enum fields carry for a display name, an image file name and a
 * description, plus extension methods that find the attribute by reflection. Each getter falls
 * back when the value has no attribute: names and descriptions fall back to the enum name, and the
 * image falls back to null. DeviceInfo.DeviceType relies on GetTorbelixDeviceName to fill its
 * description text.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Torbelix.Automation.Pcl.Common;

namespace Torbelix.Automation.Pcl.Common
{
   public class TorbelixDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Leaves all three properties null, so GetTorbelixDescription and GetTorbelixDeviceName
        /// return null, not the enum name, for values tagged this way.
        /// </summary>
        public TorbelixDescriptionAttribute()
        { }

        /// <summary>
        /// Leaves ImageFile null but Description empty, so GetTorbelixDescription returns an empty
        /// string, not the enum name, for values tagged this way.
        /// </summary>
        public TorbelixDescriptionAttribute(string displayName) : this(displayName, null, string.Empty)
        { }

        /// <summary>
        /// Description is set to an empty string here, as with the one-argument form.
        /// </summary>
        public TorbelixDescriptionAttribute(string displayName, string imageFileName) : this(displayName, imageFileName, string.Empty)
        { }

        public TorbelixDescriptionAttribute(string displayName, string imageFileName, string description)
        {
            DisplayName = displayName;
            ImageFile = imageFileName;
            Description = description;
        }

        public string DisplayName { get; set; }

        public string ImageFile { get; set; }

        public string Description { get; set; }
    }

    public static class EnumTorbelixDescriptionAttributeUtility {

        /// <summary>
        /// Finds the field whose name equals enumVal.ToString(). A combined flags value ("A, B") or
        /// an undefined number ("7") matches no field, so fi is null, and the
        /// NullReferenceException that follows is caught and turned into null.
        /// </summary>
        public static TorbelixDescriptionAttribute GetTorbelixDescriptionAttribute(this Enum enumVal) {
            try
            {
                FieldInfo fi = enumVal.GetType().GetRuntimeField(enumVal.ToString());
                TorbelixDescriptionAttribute[] attributes = (TorbelixDescriptionAttribute[])
                                   fi.GetCustomAttributes(typeof(TorbelixDescriptionAttribute), false);

                if (attributes != null && attributes.Length > 0)
                    return attributes[0];
                else
                    return null;
            }
            catch {
                return null;
            }
        }

        public static string GetTorbelixDescription(this Enum enumVal)
        {
            TorbelixDescriptionAttribute attr = GetTorbelixDescriptionAttribute(enumVal);
            // Once an attribute is found, its Description is returned as is, even when it is empty
            // or null; the enum name is used only when there is no attribute at all.
            return attr != null ? attr.Description : enumVal.ToString();
        }
        public static string GetTorbelixDeviceName(this Enum enumVal)
        {
            TorbelixDescriptionAttribute attr = GetTorbelixDescriptionAttribute(enumVal);
            // Returns the attribute's DisplayName even when it is null, using the enum name only
            // when no attribute is found.
            return attr != null ? attr.DisplayName : enumVal.ToString();
        }

        public static string GetTorbelixDescriptionImageFileName(this Enum enumVal)
        {
            TorbelixDescriptionAttribute attr = GetTorbelixDescriptionAttribute(enumVal);
            return attr != null ? attr.ImageFile : null;
        }

    }
}
