/*
 * A node in a tree of portions whose items may be portions or further folders, so folders can
 * nest. Items sit in a reference list created with eOwn, and validation walks down the tree
 * through each item's IsValid.
 */
using System.Collections.Generic;
using System.Linq;
using NorroRex.MathObjects;
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.General.Portions
{
    [CustomSerializedName("SYS_PortionFolder")]
    public class PortionFolder : ModelObjectWithName, IPortionFolderItem
    {
        private ModObjRefList<IPortionFolderItem> _items;

        #region Serialized Fields
        /// <summary>
        /// Starts as null rather than the base class's empty string, because this overriding
        /// auto-property has its own backing field.
        /// </summary>
        [CustomSerializedName("SYS_PORTIONFOLDER_Name")]
        public override string Name { get; set; }
        
        [CustomSerializedName("SYS_PORTIONFOLDER_Type")]
        public PortionType Type { get; set; }
        
        /// <summary>
        /// Defaults to false, unlike ModelPortion.Visible.
        /// </summary>
        [CustomSerializedName("SYS_PORTIONFOLDER_Visible")]
        public bool IsVisible { get; set; }
        
        [CustomSerializedName("SYS_PORTIONFOLDER_Items")]
        public IList<IPortionFolderItem> Items => _items;
        #endregion
        public PortionFolder()
        {
            _items = new ModObjRefList<IPortionFolderItem>(this, eReferenceType.eOwn);
        }

        public override bool IsValid()
        {
            // All returns true for an empty folder, and one invalid item anywhere below makes the
            // whole folder invalid.
            return Items.All(item => item.IsValid());
        }

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);
    }
}
