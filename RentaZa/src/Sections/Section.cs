/*
 * Models a named cross-section with its type, descriptive strings, export name and material. Other
 * objects attach to it by holding eOwnedBy references, and Section reads them back through
 * GetBackRefHoldersWhere. From these it builds Parameters out of a SectionMacro and outlines out
 * of SectionItem polygons, and IsValid requires every such holder to be valid. ResetAndReloadFrom
 * detaches all of them before taking new values from a proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Geometry;
using NorroRex.ModelObjects.Material;
using NorroRex.Serialization;
using RentaZa.Serialization.SerializationAtrributes;

namespace NorroRex.ModelObjects.Sections
{
    [CustomSerializedName( "SECTION" )]
    public class Section : ModelObject,  IName, ILayer
    {
        [CustomSerializedName( "SECTION_GroupName" )]
        public string GroupName     { get; set; } = string.Empty;

        [CustomSerializedName( "SECTION_Name" )]
        public string Name          { get; private set; } = string.Empty;

        [CustomSerializedName( "SECTION_Type" )]
        public SectionType SectionType        { get; private set; } = SectionType.INVALID;

        [CustomSerializedName( "SECTION_SubType" )]
        public string       SubType         { get; private set; } = string.Empty;

        [CustomSerializedName( "SECTION_Desc" )]
        public string       Desc            { get; private set; } = string.Empty;

        [CustomSerializedName( "SECTION_Comment" )]
        public string       Comment         { get; private set; } = string.Empty;
        [CustomSerializedName( "SECTION_Origin" )]
        public string       Origin          { get; private set; } = string.Empty;

        /// <summary>
        /// Computed, not stored: the first SectionMacro that references this section gives a
        /// parameter string built from each parameter's nick. With no macro, the result is an empty
        /// string.
        /// </summary>
        [CustomSerializedName( "SECTION_Parameters" )]
        public string Parameters 
        {
            get
            {
                var macro = this.GetBackRefHoldersWhere< SectionMacro >( eReferenceType.eOwnedBy ).FirstOrDefault();

                return ( macro != null ? SectionMacroParameterHelper.GetParametersString( macro, p => p.MacroParamAttribute.Nick ) : null ) ?? "";
            }
        }

        [CustomSerializedName( "SECTION_ExportName" )]
        public string  ExportName  { get; set; } = string.Empty;

        [CustomSerializedName( "SECTION_MaterialID_For_Create" )]
        public IMaterial Material { get; set; }

        public Section()
        {
        }

        /// <summary>
        /// Copies the plain fields and also InstanceGuid and OwnerGuid, so the copy has the same
        /// identity; references and back-references are not copied.
        /// </summary>
        public Section( Section section )
        {
            Name            = section.Name;
            SectionType     = section.SectionType;
            SubType         = section.SubType;
            GroupName       = section.GroupName;
            Desc            = section.Desc;
            Comment         = section.Comment;
            Origin          = section.Origin;
            ExportName      = section.ExportName;
            Material        = section.Material;
            InstanceGuid    = section.InstanceGuid;
            OwnerGuid       = section.OwnerGuid;
        }

        /// <summary>
        /// Yields one polygon for each SectionItem that references this section as eOwnedBy.
        /// </summary>
        public IEnumerable< Polygon > GetOutlines()
        {
            return GetBackRefHoldersWhere< SectionItem >( eReferenceType.eOwnedBy ).Select( si => si.Polygon );
        }

        public override bool IsValid()
        {
            // One invalid attached object, for example a single SecDraft_Section, makes the whole
            // section invalid.
            foreach( var instanceReference in GetBackRefsWhere( eReferenceType.eOwnedBy ) )
            {
                if( instanceReference.ReferenceHolder.IsValid() == false )
                    return false;
            }

            // A null material counts as invalid through the == true comparison.
            return Name.Length > 0 && Material?.IsValid() == true;
        }

        public override string ToString()
        {
            // Joins the name, the parameter string and InstanceGuid with single spaces; with no
            // macro, the middle part is empty, giving two spaces in a row.
            var ret = Name + " " + Parameters + " " + InstanceGuid.ToString();

            return ret;
        }

        public override void Serialize( ISerializer serializer )
        {
            serializer.Serialize( this );
        }

        private Section( string name, SectionType sectionType, string subType, string desc, string comment, string origin, string exportName,
                         IMaterial material, Guid instGuid, Guid ownerGuid )
        {
            Name            = name;
            SectionType     = sectionType;
            SubType         = subType;
            Desc            = desc;
            Comment         = comment;
            Origin          = origin;
            ExportName      = exportName;

            InstanceGuid    = instGuid;
            OwnerGuid       = ownerGuid;
            Material        = material;
        }

        /// <summary>
        /// Clears every eOwnedBy back-reference and every own reference. It then takes Name, type,
        /// SubType and Origin from the proxy and the material from the separate argument.
        /// GroupName, Desc, Comment, ExportName and both Guids keep their current values.
        /// </summary>
        public void ResetAndReloadFrom( Section.DeserializationProxy proxy, IMaterial material )
        {
            // ToList takes a snapshot, so the loop walks a fixed list while the back-references
            // are cleared.
            foreach( var backRef in ( GetBackRefsWhere( eReferenceType.eOwnedBy ).ToList() ) )
                backRef.Clear();
            foreach( var backRef in Refs )
                backRef.Clear();

            Name       = proxy.Name;
            SectionType      = proxy.SecType;
            SubType    = proxy.SubType;
            Origin     = proxy.Origin;
            Material   = material;
        }

        public class DeserializationProxy : CSModelObjectProxy< Section >
        {
            public string      Name           { get; set; } = string.Empty;
            public string      GroupName      { get; set; } = string.Empty;

            public SectionType SecType        { get; set; } = SectionType.INVALID;
            public string      SubType        { get; set; } = string.Empty;
            public string      Desc           { get; set; } = string.Empty;
            public string      Comment        { get; set; } = string.Empty;
            public string      Origin         { get; set; } = string.Empty;
            public IMaterial   Material       { get; set; }
            public string      Parameters     { get; set; } = string.Empty;
            public string      ExportName     { get; set; } = string.Empty;

            /// <summary>
            /// Requires a non-empty Name, a type other than INVALID and a material. Parameters is
            /// read but not passed on, since the live object computes it.
            /// </summary>
            protected override bool IsSetDerived => Name.Length > 0 && SecType != SectionType.INVALID && Material != null;

            protected override Section DeserializeDerived()
            {
                // GroupName is set by the initializer because the private constructor has no
                // parameter for it.
                return IsSetDerived ? new Section( Name, SecType, SubType, Desc, Comment, Origin, ExportName,
                                                   Material, InstanceGuid, OwnerGuid ){ GroupName = GroupName } : null;
            }
        }
    }
}
