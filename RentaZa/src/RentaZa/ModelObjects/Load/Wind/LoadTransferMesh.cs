/*
 * Links a load case to a surface and serializes both under LOADTRANSFERMESH record names. The
 * surface is identified by a plain integer SurfaceId rather than by a model-object reference.
 */
using NorroRex.ModelObjects.General;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Load.Wind
{
    [CustomSerializedName("LOADTRANSFERMESH")]
    public class LoadTransferMesh : ModelObject
    {
        private readonly ModObjRef<LoadCase> _loadCase;
        
        [CustomSerializedName("LOADTRANSFERMESH_LoadCaseID")]
        public LoadCase LoadCase 
        { 
            get => _loadCase;
            set => _loadCase.Set( value );
        }

        [CustomSerializedName("LOADTRANSFERMESH_SurfID")]
        public int SurfaceId { get; set; }

        public LoadTransferMesh()
        {
            _loadCase = new ModObjRef<LoadCase>( this, eReferenceType.eOwnedBy );
        }

        /// <summary>
        /// Depends only on the load case existing and being valid.
        /// </summary>
        public override bool IsValid()
        {
            return LoadCase?.IsValid() == true;
        }

        public override void Serialize(ISerializer serializer)
        {
            serializer.Serialize(this);
        }
    }
}
