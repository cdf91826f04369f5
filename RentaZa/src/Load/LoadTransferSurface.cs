/*
 * Models a named surface that passes loads onto beams, with the beams either chosen explicitly or
 * left to the ByPlane mode. The polygon and beam list are reference holders created with this
 * instance as their owner. The beam-definition mode and the beam list keep each other in step:
 * switching to ByPlane empties the list, while adding any beam switches the mode to BySelection.
 * Validity and the local coordinate system both come from the polygon.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load
{
    [CustomSerializedName("LOADTRANSFERSURFACE")]
    public class LoadTransferSurface : ModelObjectWithName, ISurfaceLoadBearing
    {

        private readonly ModObjRef<Polygon> _polygon;
        private readonly ModObjRefList<Beam> _beams;
        /// <summary>
        /// Defaults to ByPlane, so a surface built without beams starts in plane mode.
        /// </summary>
        private eBeamDefType _beamDefType = eBeamDefType.ByPlane;

        #region Public Properties
        [CustomSerializedName("LOADTRANSSURF_Name")]
        public override string Name { get; set; }

        [CustomSerializedName("LOADTRANSSURF_PolygonID")]
        public Polygon Polygon
        {
            get { return _polygon; }
            set { _polygon.Set(value); }
        } // Polygon

        [CustomSerializedName("LOADTRANSSURF_BeamIDs")]
        public IList<Beam> Beams
        {
            get
            {
                return _beams;
            }
        } // Beams

        [CustomSerializedName("LOADTRANSSURF_BeamDefType")]
        public eBeamDefType BeamDefType
        {
            get { return _beamDefType; }
            set
            {
                // Assigning ByPlane drops any selected beams, so the list holds beams only while
                // the mode is something other than ByPlane.
                _beamDefType = value;
                if (value == eBeamDefType.ByPlane)
                    Beams.Clear();
            }
        } // BeamDefType

        [CustomSerializedName("LOADTRANSSURF_DistribMethod")]
        public eDistMethod DistributionMethod { get; set; } = eDistMethod.DisMethodUniform;

        [CustomSerializedName("LOADTRANSSURF_DisMethodParam")]
        public DistMethodOptions DistMethodFlags
        {
            get
            {
                // Constant whatever DistributionMethod holds; the flag set is neither stored nor
                // settable.
                return DistMethodOptions.eLTSDistmethodAll;
            }
        } // DistMethodFlags

        [CustomSerializedName("LOADTRANSSURF_LoadEccZ")]
        public double LoadEccZ { get; set; }
        #endregion

        #region ILocalCoordinateSystem Members
        public CoordinateSystem LocalCoordinateSystem
        {
            get
            {
                // Null when no polygon has been assigned.
                return Polygon?.LocalCoordinateSystem;
            }
        } // LocalCoordinateSystem
        #endregion

        #region Constructors
        public LoadTransferSurface()
        {
            _polygon = new ModObjRef<Polygon>(this);
            _beams = new ModObjRefList<Beam>(this);
            // The subscription must come after _beams exists; it is what turns any added beam into
            // a switch to BySelection.
            this._beams.CollectionChanged += HandleBeamsAdded;
        } // LoadTransferSurface

        public LoadTransferSurface(Polygon polygon, IList<Beam> beams = null, string name = "", eBeamDefType beamDefType = eBeamDefType.ByPlane, eDistMethod distMethod = eDistMethod.DisMethodUniform, double loadEccZ = 0)
            : this()
        {
            Polygon = polygon;
            // Order matters here: the mode is set before beams are added, so passing ByPlane with
            // a non-empty beams list ends as BySelection because the first Add flips it. Setting
            // the mode after the loop would clear those beams instead.
            BeamDefType = beamDefType;
            if (beams != null)
                foreach (var beam in beams)
                {
                    Beams.Add(beam);
                }

            DistributionMethod = distMethod;
            Name = name;
            LoadEccZ = loadEccZ;
        } // LoadTransferSurface

        private LoadTransferSurface(Polygon polygon, Guid instanceGuid, Guid ownerGuid, IList<Beam> beams = null, eBeamDefType beamDefType = eBeamDefType.ByPlane, eDistMethod distMethod = eDistMethod.DisMethodUniform, double loadEccZ = 0, string name = "")
           : this(polygon, beams, name, beamDefType, distMethod, loadEccZ)
        {
            // The identifiers are applied only after the chained constructor has set every other
            // property.
            this.InstanceGuid = instanceGuid;
            this.OwnerGuid = ownerGuid;
        } // LoadTransferSurface

        #endregion

        #region ModelObject Implementation
        public override bool IsValid()
        {
            // A surface without a polygon is invalid; otherwise the polygon's own check decides.
            return Polygon?.IsValid() ?? false;
        } // IsValid

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        } // Serilaize


        #endregion

        #region Private Helper Functions

        private void HandleBeamsAdded(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions change the mode, so removing beams leaves BySelection in place even
            // when the list becomes empty.
            if (e.Action == NotifyCollectionChangedAction.Add)
                BeamDefType = eBeamDefType.BySelection;
        }

        #endregion
    } // LoadTransferSurface
}
