/*
 * Holds a fixed lookup table from set-top-box button type to a UInt32 array for one remote, and it
 * is filled once by the static constructor. GetCode reads that table and returns the array for a
 * button, or null when the button is not a key. ProtocalType and BitLength sit beside the table as
 * shared static values. They have the same types as the Protocol and Bits fields of
 * TorbelixEspIrMessage. Most buttons map to an empty array; only Volume_Up, Volume_Down, Ch_Up,
 * Ch_Down and Guide carry values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torbelix.Automation.Pcl.Common.IR.STB.Mappings
{
    public static class AirtelCodesMapping
    {
        /// <summary>
        /// Static and writable, so one assignment changes the value for every reader of the class,
        /// as with BitLength below.
        /// </summary>
        public static StbIRProtocolType ProtocalType = StbIRProtocolType.Raw;
        public static int BitLength = 0;
        /// <summary>
        /// Readonly only stops the field from being reassigned after the static constructor. The
        /// dictionary behind it can still be changed through IDictionary members such as Add or
        /// Remove.
        /// </summary>
        public static readonly IDictionary<STbIrButtonType, UInt32[]> CodeMappings;
                                     
        /// <summary>
        /// Gives three kinds of result: null for a button missing from the table, a zero-length
        /// array for a button mapped to an empty array (for example Mute), and otherwise the stored
        /// values (35 for Volume_Up). Callers must test both null and Length before using the
        /// result.
        /// </summary>
        public static UInt32[] GetCode(STbIrButtonType buttonType)
        {
            if (CodeMappings.ContainsKey(buttonType))
            {
                // ContainsKey has already ensured a match, so this linear scan ends up with the
                // same array the indexer would return. That array is the stored instance, so
                // writing into it changes the table for all later callers.
                return CodeMappings.FirstOrDefault(k => k.Key == buttonType).Value;
            }
            return null;
        }

        /// <summary>
        /// Runs once, before the first use of any static member. Dictionary.Add throws on a
        /// repeated key, so listing a button twice would make type initialization fail and leave
        /// the whole class unusable.
        /// </summary>
        static AirtelCodesMapping()
        {
            // Entries go into a local dictionary first, so CodeMappings is only published once
            // every Add has succeeded.
            Dictionary<STbIrButtonType, UInt32[]> mapping = new Dictionary<STbIrButtonType, uint[]>();
               // An empty array keeps the button in the table, so GetCode returns a zero-length
               // array for it rather than null.
               mapping.Add(STbIrButtonType.OnOff                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Home                                               	,new uint[]{});
               mapping.Add(STbIrButtonType.Tv                                                 	,new uint[]{});
               mapping.Add(STbIrButtonType.Fav                                                	,new uint[]{});
               mapping.Add(STbIrButtonType.Help                                               	,new uint[]{});
               mapping.Add(STbIrButtonType.Option_Red                                         	,new uint[]{});
               mapping.Add(STbIrButtonType.Option_Green                                       	,new uint[]{});
               mapping.Add(STbIrButtonType.Option_Yellow                                      	,new uint[]{});
               mapping.Add(STbIrButtonType.Option_Blue                                        	,new uint[]{});
               // Holds 35 values, the same count as Volume_Down below.
               mapping.Add(STbIrButtonType.Volume_Up                                          	,new uint[]{500,250,250,250,300,550,300,400,300,550,300,200,250,200,300,200,300,200,250,250,300,550,300,400,300,750,300,200,300,400,300,200,300,250,300});
               mapping.Add(STbIrButtonType.Volume_Down                                        	,new uint[]{500,250,200,300,250,600,200,450,200,600,200,300,200,300,250,250,200,300,200,600,200,600,250,450,200,1250,200,450,200,300,250,450,250,14050,350});
               mapping.Add(STbIrButtonType.Mute                                               	,new uint[]{});
               // Holds 33 values, so array lengths differ from button to button, and consumers
               // must take the length from the array itself.
               mapping.Add(STbIrButtonType.Ch_Up                                              	,new uint[]{500,700,250,600,200,450,200,600,250,250,300,200,300,200,250,250,300,200,300,550,200,450,200,800,250,250,300,550,200,300,300,200,300});
               mapping.Add(STbIrButtonType.Ch_Down                                            	,new uint[]{500,250,200,300,200,600,200,450,200,600,250,250,200,250,200,300,250,250,200,600,250,600,200,450,200,800,200,300,250,600,200,300,250,450,250});
               mapping.Add(STbIrButtonType.Key_Up                                             	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_Down                                           	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_Left                                           	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_Right                                          	,new uint[]{});
               mapping.Add(STbIrButtonType.Select                                             	,new uint[]{});
               mapping.Add(STbIrButtonType.Back                                               	,new uint[]{});
               mapping.Add(STbIrButtonType.Showcase                                           	,new uint[]{});
               mapping.Add(STbIrButtonType.Guide                                              	,new uint[]{450,300,200,300,250,600,200,450,200,600,200,300,200,300,250,250,200,300,200,300,250,600,200,450,200,800,200,450,200,450,200,450,200,300,200});
               mapping.Add(STbIrButtonType.Organiser                                          	,new uint[]{});
               mapping.Add(STbIrButtonType.Active                                             	,new uint[]{});
               mapping.Add(STbIrButtonType.Info                                               	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_1                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_2                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_3                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_4                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_5                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_6                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_7                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_8                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_9                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Key_0                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Record                                             	,new uint[]{});
               mapping.Add(STbIrButtonType.Backward                                           	,new uint[]{});
               mapping.Add(STbIrButtonType.Pause                                              	,new uint[]{});
               mapping.Add(STbIrButtonType.Play                                               	,new uint[]{});
               mapping.Add(STbIrButtonType.Forward                                            	,new uint[]{});
               mapping.Add(STbIrButtonType.Plan                                               	,new uint[]{});
            // CodeMappings is assigned here, after every entry has been added.
            CodeMappings = mapping;
        }
    }
}
