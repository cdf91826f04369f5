using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using RentaZa.Serialization.Desc;
using RentaZa.Serialization.SerializationAtrributes;
using NorroRex.ModelObjects.Structural;
using NorroRex.Serialization;

namespace NorroRex.ModelObjects.Load
{
    /// <summary>
    /// Adatszerkezeti elem – Csomópontra redukált hőmérsékletterhek megfelelő adatszerkezeti elem<br/>
    /// nyrf_Set_m_PLATETHERMAL_LOAD_CASE
    /// </summary>
    [CustomSerializedName("PLATETHERMAL")]
    public class PlateThermal : ModelObject, ILoad, IPortionable, IName
    {
        private readonly ModObjRef<Plate> _Plate;
        private readonly ModObjRef<LoadCase> _loadCase;

        /// <summary>
        /// Az érintett lemezek halmaza
        /// </summary>
        [CustomSerializedName("PLATETHERMAL_ForceOnID")]
        public Plate Plate
        {
            get => _Plate;
            set => _Plate.Set(value);
        }

        /// <summary>
        /// A terhek közös eleme a LoadCase
        /// </summary>
        [CustomSerializedName("PLATETHERMAL_LoadCaseID")]
        public LoadCase LoadCase
        {
            get => _loadCase;
            set => _loadCase.Set(value);
        }

        /// <summary>
        /// Polygon, egy olyan lista mely a felület definiálásához tartozó kontúrokat adja vissza
        /// </summary>
        [CustomSerializedName("PLATETHERMAL_PolygonID")]
        public Polygon Poly 
        {
            // Returns null when no plate is set. The polygon is not stored here; it is read from
            // the plate.
            get => _Plate?.Get?.Polygon;
            // Writes onto the referenced plate's own Polygon, so every user of that plate sees the
            // change. A plate must be set before this is assigned.
            set => _Plate.Get.Polygon = value;
        }

        /// <summary>
        /// The name of the plate thermal load
        /// </summary>
        [CustomSerializedName("PLATETHERMAL_Name")]
        public string Name { get; set; } = "";

        /// <summary>
        /// Top fiber temperature
        /// </summary>
        [CustomSerializedName("PLATETHERMAL_T1")]
        [CustomSerializedUnit(Unit.Celsius)]
        public float T1 { get; set; } = 20f;

        /// <summary>
        /// Bottom fiber temperature
        /// </summary>
        [CustomSerializedName("PLATETHERMAL_T2")]
        [CustomSerializedUnit(Unit.Celsius)]
        public float T2 { get; set; } = 20f;

        /// <summary>
        /// Reference temperature
        /// </summary>
        [CustomSerializedName("PLATETHERMAL_Tref")]
        [CustomSerializedUnit(Unit.Celsius)]
        public float Tref { get; set; } = 20f;
        /// <summary>
        /// Public constructor with no deserialization proxy. Both references start unset, and the
        /// temperatures start equal at 20 °C, so T1 − T2 = 0 and T1 − Tref = 0, which gives no
        /// temperature difference.
        /// </summary>
        public PlateThermal()
        {
            _loadCase = new ModObjRef<LoadCase>(this, eReferenceType.eNotSet);
            _Plate = new ModObjRef<Plate>(this, eReferenceType.eNotSet);
        }
        public override bool IsValid()
        {
            // The polygon is not checked because it comes from the plate. The name may be empty.
            return LoadCase != null && Plate != null;
        }
        /// <summary>
        /// The serializer receives the object itself. The CustomSerializedName attributes give its
        /// field names.
        /// </summary>
        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);
    }
}
