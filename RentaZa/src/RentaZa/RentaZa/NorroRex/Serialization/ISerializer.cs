/*
 * Declares a Serialize overload for the base ModelObject and one for each concrete model type,
 * covering styles, layers, geometry, sections and their drafts, supports, links, loads, masses and
 * materials. The compiler chooses an overload from the argument's static type, not its runtime
 * type. The type-specific overload is therefore reached only when the call passes the object as
 * that exact type.
 */
using NorroRex.ModelObjects;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Material;
using NorroRex.ModelObjects.Sections;
using NorroRex.ModelObjects.Structural;

namespace NorroRex.Serialization {
    /// <summary>
    /// Writes model objects; each ModelObject.Serialize calls the overload of its own type (DBSerializer implements it).
    /// </summary>
    public interface ISerializer {
        /// <summary>
        /// A call whose argument is typed as ModelObject lands here even when the object is a Beam
        /// or a Plate, because the runtime type does not select an overload.
        /// </summary>
        void Serialize(ModelObject obj);
        void Serialize(Style obj);
        void Serialize(Layer obj);
        void Serialize(DocPicture obj);
        void Serialize(Line obj);
        void Serialize(Node obj);
        void Serialize(CoordinateSystem obj);
        void Serialize(Arc obj);
        void Serialize(Polygon obj);
        void Serialize(Beam obj);
        void Serialize(Plate obj);
        void Serialize(Steel obj);
        void Serialize(CoatedSteel obj);
        void Serialize(Section obj);
        void Serialize(SectionMacro obj);
        void Serialize(SectionItem obj);
        void Serialize(SectionDesignParam_Steel obj);
        void Serialize(SecDraft_Section obj);
        void Serialize(SecDraft_PlateSegment obj);
        void Serialize(SecDraft_IntermediateStiffener obj);
        void Serialize(SecDraft_EdgeStiffener obj);
        void Serialize(SecDraft_DesignStiffener obj);
        void Serialize(RolledConnection obj);
        void Serialize(Release obj);
        void Serialize(Support obj);
        void Serialize(SupportPoint obj);
        void Serialize(SupportEdge obj);
        void Serialize(SupportPlate obj);
        void Serialize(Link obj);
        void Serialize(LoadGroupData obj);
        void Serialize(LoadCase obj);
        void Serialize(NodeLoad obj);
        void Serialize(LineLoad obj);
        void Serialize(LoadTransferSurface obj);
        void Serialize(SurfaceLoad obj);
        void Serialize(RigidBody obj);
        void Serialize(Diaphragm obj);
        void Serialize(LoadCombination obj);
        void Serialize(LoadCombItem obj);
        void Serialize(StructuralGroup obj);
        void Serialize(MassDirection obj);
        void Serialize(MassGroup obj);
        void Serialize(MassCase obj);
        void Serialize(MassCombination obj);
        void Serialize(MassCombItem obj);
        void Serialize(HaunchedMember obj);
        void Serialize(TaperedMember obj);
        void Serialize(Rebar obj);
        /// <summary>
        /// Adding a model type means adding an overload here, and every implementer must then
        /// provide that overload too.
        /// </summary>
        void Serialize(Concrete obj);
    }
}
