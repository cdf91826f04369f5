/*
 * Base for stiffeners drafted on a plate segment. Its constructor creates the eOwnedBy reference
 * to the segment, so derived constructors may set PlateSegment only after it runs. It also keeps
 * the buckling type, which is INVALID until set.
 */
using NorroRex.ModelObjects.General;

namespace NorroRex.ModelObjects.Sections
{
    public abstract class SecDraft_Stiffener : ModelObjectWithName, IDesignPlateSegment
    {
        readonly ModelObject.ModObjRef< SecDraft_PlateSegment > _plateSegment;

        public SecDraft_PlateSegment PlateSegment
        {
            get => ( SecDraft_PlateSegment )_plateSegment;
            protected set => _plateSegment.Set( value );
        }

        public NorroRex.Constants.PlateBucklingType BucklingType { get; protected set; } = NorroRex.Constants.PlateBucklingType.INVALID;
        
        public SecDraft_Stiffener() : base()
        {
            _plateSegment = new NorroRex.ModelObjects.General.ModelObject.ModObjRef< SecDraft_PlateSegment >( this, NorroRex.ModelObjects.General.eReferenceType.eOwnedBy );
        }
    }
}
