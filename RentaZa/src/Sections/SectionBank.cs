/*
 * Keeps a process-wide list of section previews loaded from an import file, one for each Section
 * found. Each preview is paired with the SectionMacro and SectionDesignParam_Steel attached to
 * that section. A preview can then build a fresh section for a given steel through an
 * IBuildByMacro builder, reusing the stored macro, name, shaping method, type, tolerance and
 * origin.
 */
using System.Collections.Generic;
using System.Linq;
using NorroRex.Connection;
using NorroRex.Constants;
using NorroRex.ModelObjects.General;
using NorroRex.ModelObjects.Material;

namespace NorroRex.ModelObjects.Sections
{
    public static class SectionBank
    {
        static IReadOnlyList< SectionPreview > _sections = new List< SectionPreview >();

        public static IReadOnlyList< SectionPreview > SectionPreviews => _sections;

        public static void LoadSectionPreviews( string path = "sectionBank.sb" )
        {
            // A null path falls back to the same default file name.
            var sectionObjEnu = ConnectionHandler.LoadImportFile( path ?? "sectionBank.sb" ).GetObjectList< Section >();

            // The whole list is replaced, not updated, so a reader still holding the previous list
            // keeps seeing it.
            _sections = sectionObjEnu.Select( o => new SectionPreview( o ) ).ToList().AsReadOnly();
        }

        public readonly struct SectionPreview
        {
            public interface IBuildByMacro
            {
                // To be modified section must be part of the new model!!!
                Section BuildSectionByMacro( SectionMacro sectionMacro, ISteel material, string name, eShapingMethod shapingMethod, out string problems, Section toBeModified = null, SectionType sectionType = SectionType.Steel_StandardMacro, eThicknessToleranceType thTolerance = eThicknessToleranceType.ThicknessTolerance_Normal, string origin = "API", bool createRotatedCopy = false );
            }

            readonly Section                _section;
            readonly SectionMacro           _sectionMacro;
            readonly SectionDesignParam_Steel _sectionDesignParam_Steel;
            /// <summary>
            /// A default struct with null fields: its Name and Origin are empty, and MacroCode,
            /// ShapingMethod and SectionType take their Unset or INVALID values.
            /// </summary>
            public static SectionPreview    Empty => new();

            public string Name => _section?.Name ?? "";
            public string   Origin => _section?.Origin ?? "";
            public SectionMacroCode MacroCode => _sectionMacro?.SectionMacroCode ?? SectionMacroCode.Unset;
            public eShapingMethod ShapingMethod => _sectionDesignParam_Steel?.ShapingMethod ?? eShapingMethod.INVALID;
            public SectionType SectionType => _section?.SectionType ?? SectionType.INVALID;
            public eThicknessToleranceType ThicknessTolerance => _sectionDesignParam_Steel.ThicknessToleranceType;

            /// <summary>
            /// Hands out DeepValueCopy of the macro rather than the stored instance.
            /// </summary>
            public SectionMacro SectionMacro => _sectionMacro?.DeepValueCopy();

            internal SectionPreview( Section section )
            {
                _section            = section;

                // First throws if the section has no attached SectionMacro or
                // SectionDesignParam_Steel, so every section in the file needs both.
                _sectionMacro       = _section.GetBackRefHoldersWhere< SectionMacro >( eReferenceType.eOwnedBy ).First();
                _sectionDesignParam_Steel = _section.GetBackRefHoldersWhere< SectionDesignParam_Steel >( eReferenceType.eOwnedBy ).First();
            }

            // Section must be built into a layer of the active view instance of the model object!
            public Section CreateSection( ISteel steel, IBuildByMacro builder )
            {
                if( _section != null )
                {
                    // Problems reported by the builder are discarded and no existing section is
                    // modified. The origin gets a prefix, so an Origin of "EN" becomes "API EN".
                    var section = builder.BuildSectionByMacro( _sectionMacro.DeepValueCopy(), steel, _section.Name,
                                                                _sectionDesignParam_Steel.ShapingMethod,
                                                                out _, null, _section.SectionType, _sectionDesignParam_Steel.ThicknessToleranceType, "API " + _section.Origin );

                    // Copied afterwards because the builder takes no group name.
                    section.GroupName = _section.GroupName;

                    return section;
                }

                return null;
            }

            public override string ToString()
            {
                return $"{Name}; underlying macro: {_sectionMacro.SectionMacroCode}";
            }
        }
    }
}
