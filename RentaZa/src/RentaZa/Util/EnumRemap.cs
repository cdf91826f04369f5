/*
 * Translates between native string names and API enum values. One table holds pairs usable in both
 * directions; its reverse is built by swapping keys and values. A native-to-API-only entry for
 * load combination types sits alongside it. ToStringWithRemap writes names and TryParseWithRemap
 * reads them. Both fall back or fail, for values and names missing from the tables.
 */
using NorroRex.Constants;
using NorroRex.ModelObjects.General.Portions;
using NorroRex.ModelObjects.Load;
using NorroRex.ModelObjects.Load.Wind;
using NorroRex.ModelObjects.Structural;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroRex.Util
{
    public static class EnumRemap
    {
        /// <summary>
        /// A new dictionary is built on every read. It is read only once, in the static
        /// constructor.
        /// </summary>
        private static IReadOnlyDictionary<Type, IReadOnlyDictionary<string,Enum>> TwoDirectionMappings
        {
            get
            {
                return new Dictionary<Type, IReadOnlyDictionary<string, Enum>>()
                {
                    { typeof(eLinearityDirection), new Dictionary<string, Enum>{
                        { "X", eLinearityDirection.Local_X },
                        { "Y", eLinearityDirection.Local_Y },
                        { "L", eLinearityDirection.CustomPlaneBy3Pts }
                        } },
                    {typeof(HaunchPlacement), new Dictionary<string, Enum>{
                        { "Centric", HaunchPlacement.Symmetric }
                        }},
                    {typeof(eLinkType), new Dictionary<string, Enum>{
                        { "LinkType_Node", eLinkType.Point },
                        { "LinkType_Line", eLinkType.Line }
                        }},
                    { typeof(TaperedEccAdjustment), new Dictionary<string, Enum>{
                        { "TaperedSecSmaller", TaperedEccAdjustment.SecSmaller },
                        { "TaperedSecBigger", TaperedEccAdjustment.SecBigger },
                        { "TaperedSecOriginal", TaperedEccAdjustment.SecOriginal }
                        }},
                    {typeof(PlacementDirection), new Dictionary<string, Enum>{
                        { "LineWindForce_Direction_Y", PlacementDirection.Y },
                        { "LineWindForce_Direction_Z", PlacementDirection.Z }
                        }},
                    {typeof(FrictionType), new Dictionary<string, Enum>{
                        { "WindpressFriction_Type_Smooth", FrictionType.Smooth },
                        { "WindpressFriction_Type_Rough", FrictionType.Rough },
                        { "WindpressFriction_Type_VeryRough", FrictionType.VeryRough },
                        { "WindpressFriction_Type_User", FrictionType.User }
                        }},
                    {typeof(WindSurfaceZoneGenerationRule), new Dictionary<string, Enum>{
                        { "ZoneAuto", WindSurfaceZoneGenerationRule.Auto },
                        { "ZoneManual", WindSurfaceZoneGenerationRule.Manual },
                        { "ZoneManualOnly", WindSurfaceZoneGenerationRule.ManualOnly }
                        }},
                    {typeof(PortionType), new Dictionary<string, Enum>{
                        { "Portion", PortionType.Portion },
                        { "Storey", PortionType.Storey },
                        { "2DPortion", PortionType.Portion2D }
                        }}
                };
            }
        }

        public static IReadOnlyDictionary<Type, IReadOnlyDictionary<string, Enum>> FromNativeToAPI { get; }

        public static IReadOnlyDictionary<Type, IReadOnlyDictionary<Enum, string>> FromAPIToNative { get; }

        /// <summary>
        /// The locals share names with the static properties, so the final assignments qualify the
        /// properties with the class name.
        /// </summary>
        static EnumRemap()
        {
            var FromAPIToNative = new Dictionary<Type, IReadOnlyDictionary<Enum, string>>();
            // LoadCombinationType is mapped in one direction only. ToStringWithRemap therefore
            // returns plain enum names for it, for example "ULS_Other" rather than "ULS".
            var FromNativeToAPI = new Dictionary<Type, IReadOnlyDictionary<string, Enum>>
            {
                {typeof(LoadCombinationType), new Dictionary<string, Enum> {
                    { "ULS", LoadCombinationType.ULS_Other },
                    { "SLS", LoadCombinationType.SLS_Other },
                    { "SeismicULS", LoadCombinationType.ULS_Seismic },
                    { "SeismicSLS", LoadCombinationType.SLS_Seismic }
                    }}
            };
            foreach (var pair in TwoDirectionMappings)
            {
                // ToDictionary throws on a repeated enum value within one type. Every value in the
                // shared table must therefore appear only once per type, or type initialisation
                // fails.
                FromAPIToNative.Add(pair.Key, pair.Value.ToDictionary(
                                    mapping => mapping.Value,
                                    mapping => mapping.Key
                                    ));
                FromNativeToAPI.Add(pair.Key, pair.Value);
            }
            EnumRemap.FromAPIToNative = FromAPIToNative;
            EnumRemap.FromNativeToAPI = FromNativeToAPI;
        }


        /// <summary>
        /// The lookup uses the value's runtime type. HaunchPlacement.Symmetric gives "Centric". A
        /// value with no entry falls back to Enum.GetName, which gives null for undefined values.
        /// </summary>
        public static string ToStringWithRemap(this Enum value)
        {
            Type enumType = value.GetType();
            if (FromAPIToNative.TryGetValue(enumType, out var enumDictionary) && enumDictionary.TryGetValue(value, out string str))
            {
                return str;
            }
            else
            {
                return Enum.GetName(enumType, value);
            }
        }
        /// <summary>
        /// Only names present in the remap table succeed.
        /// TryParseWithRemap&lt;eLinkType&gt;("LinkType_Node") gives Point, but "Point" itself
        /// returns false. Keys are matched case-sensitively.
        /// </summary>
        public static bool TryParseWithRemap<T>(string enumName, out T remappedResult) where T : struct, Enum
        {
            if (FromNativeToAPI.ContainsKey(typeof(T)) && FromNativeToAPI[typeof(T)].ContainsKey(enumName))
            {
                remappedResult = (T)FromNativeToAPI[typeof(T)][enumName];
                // A mapped value that is not a defined member of T falls through to the default
                // and false.
                if (Enum.IsDefined(typeof(T), remappedResult))
                    return true;
            }
            remappedResult = default(T);
            return false;
        }
    }
}
