/*
 * Settings for a dynamic calculation: whether to run it, the mass combination it belongs to, the
 * load combination it uses and how many eigenvalues to compute. Both combinations sit in reference
 * holders created without eOwn.
 */
using NorroRex.ModelObjects.Load;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Calculation.Analysis
{
    using General;

    [CustomSerializedName("DYNAMIC")]
    public class DynamicSettings : ModelObject
    {
        private readonly ModObjRef<MassCombination> _owner;
        private readonly ModObjRef<LoadCombination> _loadComb;

        #region Serialized Fields
        [CustomSerializedName("DYNAMIC_Calculate")]
        public bool Calculate { get; set; } = true;
        [CustomSerializedName("DYNAMIC_OwnerID")]
        public MassCombination Owner
        {
            get => (MassCombination)_owner;
            set => _owner.Set(value);
        }
        [CustomSerializedName("DYNAMIC_LoadCombID")]
        public LoadCombination LoadCombination
        {
            get => (LoadCombination)_loadComb;
            set => _loadComb.Set(value);
        }
        /// <summary>
        /// Starts at 0 and is not checked by IsValid, which accepts every state.
        /// </summary>
        [CustomSerializedName("DYNAMIC_EigenValueNum")]
        public int EigenValueNum { get; set; }
        #endregion
        public DynamicSettings()
        {
            // Both holders must exist before Owner or LoadCombination is assigned, since the
            // setters call Set on them.
            _owner = new ModObjRef<MassCombination>(this);
            _loadComb = new ModObjRef<LoadCombination>(this);
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Serialize(ISerializer serializer) => serializer.Serialize(this);
    }
}
