/*
 * Groups model objects that can be put into a portion, together with a name, a portion type, a
 * height, a frame corner type and a visibility flag, all stored under custom serialized names. The
 * item list is bound to this portion when it is constructed and exposed through a getter-only
 * property, so callers add and remove items through that list rather than replace it.
 */
using System;
using System.Collections.Generic;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.General.Portions
{
    [CustomSerializedName("SYS_Portion")]
    public class ModelPortion : ModelObject, IPortionFolderItem
    {
        private ModObjRefList<IPortionable> _items;

        #region Serialized Fields
        [CustomSerializedName("SYS_PORTION_Items")]
        public IList<IPortionable> Items => _items;

        [CustomSerializedName("SYS_PORTION_Name")]
        public string Name { get; set; }

        [CustomSerializedName("SYS_PORTION_Type")]
        public PortionType Type { get; set; }

        [CustomSerializedName("SYS_PORTION_Height")]
        public double Height { get; set; }

        [CustomSerializedName("SYS_PORTION_CornerType")]
        public FrameCornerType CornerType { get; set; }

        /// <summary>
        /// New portions start visible.
        /// </summary>
        [CustomSerializedName("SYS_PORTION_Visible")]
        public bool Visible { get; set; } = true;

         #endregion

        public ModelPortion()
        {
            _items = new ModObjRefList<IPortionable>(this);
        }

        /// <summary>
        /// Accepts any state, including an empty item list or a null name.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);
    }
}
