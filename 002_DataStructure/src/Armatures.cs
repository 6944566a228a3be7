/*
 * Builds a fixed in-memory catalogue of fittings as a list of Armature objects, filled in the
 * constructor in one set order. Several drawings come in pairs: a base entry and a mirrored one
 * whose Dwg and Png end in "_l", with the same Id, name and attributes. Because of these pairs,
 * list index and Id stop matching after the first pair, so lookup code must use one or the other.
 * In every entry ParmCount equals the number of slots it fills, and each filled slot starts with
 * an empty Val.
 */
using System.Collections.Generic;

namespace DataStructure
{
    public class Armatures
    {
        /// <summary>
        /// The field initializer creates the list before the constructor body runs, so the Add
        /// calls below always have a list to fill.
        /// </summary>
        List<Armature> armatureList = new List<Armature>();

        /// <summary>
        /// The getter returns the live list, so callers can add or remove catalogue entries. The
        /// setter replaces the whole list, and the entries built here are then no longer reachable
        /// through this object.
        /// </summary>
        public List<Armature> ArmatureList
        {
            get { return armatureList; }
            set { armatureList = value; }
        }

        /// <summary>
        /// The order of the Add calls, not the Id, decides each entry's index. Example: indices 0
        /// and 1 are both Id 0 (pump and mirrored pump), index 2 is Id 1, indices 3 and 4 are Id 2,
        /// and the last entry, Id 20, sits at index 26 of 27.
        /// </summary>
        public Armatures()
        {
            // Pump entry, the only one that fills all five slots. The suction diameter is stored
            // under attribute DN2 and the delivery diameter under DN1. Its prompts ask for
            // millimetres for the diameters and centimetres for the axis elevation, which goes
            // under ELEVATION.
            Armature armature0 = new Armature()
            {
                Id = 0,
                Name = "Pompa",
                ParmCount = 5,
                Description = "",
                EType = ElemetType.Pump,
                Dwg = @"LIFEcad_spr_pump",
                Png = @"LIFEcad_spr_pump",

                Parm1Name = "suction diameter",
                Parm1AttName = "DN2",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę króćca ssącego [mm]",

                Parm2Name = "delivery diameter",
                Parm2AttName = "DN1",
                Parm2Val = "",
                Parm2Prompt = "Podaj średnicę króćca tłocznego [mm]",

                Parm3Name = "description",
                Parm3AttName = "PUMP_TYPE",
                Parm3Val = "",
                Parm3Prompt = "Podaj typ pompy [Diesel/Elektryczna/Inna]",

                Parm4Name = "pump type",
                Parm4AttName = "DESCRIPTION",
                Parm4Val = "",
                Parm4Prompt = "Opis",

                Parm5Name = "pump axial elevation",
                Parm5AttName = "ELEVATION",
                Parm5Val = "",
                Parm5Prompt = "Podaj rzędną osi pompy [cm]"
            };

            // This base pump is added first, so index 0 holds the non-mirrored drawing.
            ArmatureList.Add(armature0);

            // Mirrored pump. It shares Id 0, the name, the attribute names and the prompts with
            // the entry above. Its Dwg and Png carry the "_l" suffix.
            Armature armatureLeft0 = new Armature()
            {
                Id = 0,
                Name = "Pompa",
                ParmCount = 5,
                Description = "",
                EType = ElemetType.Pump,
                Dwg = @"LIFEcad_spr_pump_l",
                Png = @"LIFEcad_spr_pump_l",

                Parm1Name = "suction diameter",
                Parm1AttName = "DN2",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę króćca ssącego [mm]",

                Parm2Name = "delivery diameter",
                Parm2AttName = "DN1",
                Parm2Val = "",
                Parm2Prompt = "Podaj średnicę króćca tłocznego [mm]",

                Parm3Name = "pump type",
                Parm3AttName = "PUMP_TYPE",
                Parm3Val = "",
                Parm3Prompt = "Podaj typ pompy [Diesel/Elektryczna/Inna]",

                Parm4Name = "description",
                Parm4AttName = "DESCRIPTION",
                Parm4Val = "",
                Parm4Prompt = "Opis",

                Parm5Name = "pump axial elevation",
                Parm5AttName = "ELEVATION",
                Parm5Val = "",
                Parm5Prompt = "Podaj rzędną osi pompy [cm]"
            };

            ArmatureList.Add(armatureLeft0);

            // The source has no mirrored partner, so from here on Id trails the list index: Id 1
            // sits at index 2. Slot 2 holds the lowest water level under ELEVATION, and its prompt
            // asks for centimetres.
            Armature armature1 = new Armature()
            {
                Id = 1,
                Name = "Źródło",
                ParmCount = 2,
                Description = "",
                EType = ElemetType.Source,
                Dwg = @"LIFEcad_spr_source",
                Png = @"LIFEcad_spr_source",

                Parm1Name = "description",
                Parm1AttName = "DESCRIPTION",
                Parm1Val = "",
                Parm1Prompt = "Opis",

                Parm2Name = "elevation of the lowest water level",
                Parm2AttName = "ELEVATION",
                Parm2Val = "",
                Parm2Prompt = "Podaj rzędną najniższego poziomu wody [cm]",
            };


            ArmatureList.Add(armature1);

            // Ids 2 and 3 both use EType Reducer with the same DN1/DN2 slot layout. Only the name
            // and the drawing ("axis_reduction" against "reduction") tell the symmetric reducer
            // from the asymmetric one. Slot 1 takes the larger diameter and slot 2 the smaller,
            // and nothing here checks that order.
            Armature armature2Symmetrical = new Armature()
            {
                Id = 2,
                Name = "Zwężka symetryczna",
                ParmCount = 2,
                Description = "",
                EType = ElemetType.Reducer,
                Dwg = @"LIFEcad_spr_axis_reduction",
                Png = @"LIFEcad_spr_axis_reduction",

                Parm1Name = "larger diameter",
                Parm1AttName = "DN1",
                Parm1Val = "",
                Parm1Prompt = "Podaj większą średnicę",

                Parm2Name = "smaller diameter ",
                Parm2AttName = "DN2",
                Parm2Val = "",
                Parm2Prompt = "Podaj mniejszą średnicę"

            };

            ArmatureList.Add(armature2Symmetrical);


            // Mirrored symmetric reducer. It keeps Id 2 and differs from the entry above only in
            // its "_l" drawing names.
            Armature armatureLeft2 = new Armature()
            {
                Id = 2,
                Name = "Zwężka symetryczna",
                Description = "",
                ParmCount = 2,
                EType = ElemetType.Reducer,
                Dwg = @"LIFEcad_spr_axis_reduction_l",
                Png = @"LIFEcad_spr_axis_reduction_l",

                Parm1Name = "larger diameter",
                Parm1AttName = "DN1",
                Parm1Val = "",
                Parm1Prompt = "Podaj większą średnicę",

                Parm2Name = "smaller diameter ",
                Parm2AttName = "DN2",
                Parm2Val = "",
                Parm2Prompt = "Podaj mniejszą średnicę"
            };

            ArmatureList.Add(armatureLeft2);


            // Asymmetric reducer. Its drawing name "LIFEcad_spr_reduction" is not a substring of
            // "LIFEcad_spr_axis_reduction", so a name test can separate the two reducers.
            Armature armature3UnSymmetrical = new Armature()
            {
                Id = 3,
                Name = "Zwężka niesymetryczna",
                Description = "",
                ParmCount = 2,
                EType = ElemetType.Reducer,

                Dwg = @"LIFEcad_spr_reduction",
                Png = @"LIFEcad_spr_reduction",

                Parm1Name = "larger diameter",
                Parm1AttName = "DN1",
                Parm1Val = "",
                Parm1Prompt = "Podaj większą średnicę",

                Parm2Name = "smaller diameter ",
                Parm2AttName = "DN2",
                Parm2Val = "",
                Parm2Prompt = "Podaj mniejszą średnicę"
            };
            ArmatureList.Add(armature3UnSymmetrical);

            // Mirrored asymmetric reducer. It keeps Id 3 and uses the "_l" drawing names.
            Armature armatureLeft3 = new Armature()
            {
                Id = 3,
                Name = "Zwężka niesymetryczna",
                Description = "",
                ParmCount = 2,
                EType = ElemetType.Reducer,

                Dwg = @"LIFEcad_spr_reduction_l",
                Png = @"LIFEcad_spr_reduction_l",

                Parm1Name = "larger diameter",
                Parm1AttName = "DN1",
                Parm1Val = "",
                Parm1Prompt = "Podaj większą średnicę",

                Parm2Name = "smaller diameter ",
                Parm2AttName = "DN2",
                Parm2Val = "",
                Parm2Prompt = "Podaj mniejszą średnicę"
            };
            ArmatureList.Add(armatureLeft3);

            // The pressure-reducing valve is also typed Reducer, but it has a single diameter
            // under attribute DN instead of DN1/DN2. Slot 2 stores the pressure after the valve,
            // prompted in bar, under PRESSURE_AFTER_REDUCING_VALVE.
            Armature armature4 = new Armature()
            {
                Id = 4,
                Name = "Reduktor ciśnienia",
                Description = "",
                ParmCount = 2,
                EType = ElemetType.Reducer,
                Dwg = @"LIFEcad_spr_red_valve",
                Png = @"LIFEcad_spr_red_valve",

                Parm1Name = "reducing valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]",

                Parm2Name = "smaller diameter ",
                Parm2AttName = "PRESSURE_AFTER_REDUCING_VALVE",
                Parm2Val = "",
                Parm2Prompt = "Podaj wartość ciśnienia za zaworem redukcyjnym [bar]"


            };

            ArmatureList.Add(armature4);


            // Mirrored partner of Id 4 with "_l" drawing names. This is the last pair before the
            // test valve.
            Armature armatureLeft4 = new Armature()
            {
                Id = 4,
                Name = "Reduktor ciśnienia",
                Description = "",
                ParmCount = 2,
                EType = ElemetType.Reducer,
                Dwg = @"LIFEcad_spr_red_valve_l",
                Png = @"LIFEcad_spr_red_valve_l",

                Parm1Name = "reducing valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]",

                Parm2Name = "smaller diameter",
                Parm2AttName = "PRESSURE_AFTER_REDUCING_VALVE",
                Parm2Val = "",
                Parm2Prompt = "Podaj wartość ciśnienia za zaworem redukcyjnym [bar]"


            };

            ArmatureList.Add(armatureLeft4);

            // Test valve with no mirrored partner. Slot 2 takes the K factor under attribute K80.
            Armature armature5 = new Armature()
            {
                Id = 5,
                Name = "Zawór testowy",
                Description = "",
                ParmCount = 2,
                EType = ElemetType.Valve,
                Dwg = @"LIFEcad_spr_test_valve",
                Png = @"LIFEcad_spr_test_valve",

                Parm1Name = "test valve diameter ",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]",

                Parm2Name = "K-factor",
                Parm2AttName = "K80",
                Parm2Val = "",
                Parm2Prompt = "Podaj współczynnik K"


            };

            ArmatureList.Add(armature5);



            // Flanged check valve: the "_f" in the drawing name marks the flanged form. Its mirror
            // below ends in "_f_l".
            Armature armature6Flange = new Armature()
            {
                Id = 6,
                Name = "Zawór zwrotny kołnierzowy",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Valve,
                Dwg = @"LIFEcad_spr_check_valve_f",
                Png = @"LIFEcad_spr_check_valve_f",

                Parm1Name = "flange check valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"

            };

            ArmatureList.Add(armature6Flange);


            // Mirrored flanged check valve. It shares Id 6 and the single DN slot.
            Armature armatureLeftFlange6 = new Armature()
            {
                Id = 6,
                Name = "Zawór zwrotny kołnierzowy",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Valve,
                Dwg = @"LIFEcad_spr_check_valve_f_l",
                Png = @"LIFEcad_spr_check_valve_f_l",

                Parm1Name = "flange check valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"

            };

            ArmatureList.Add(armatureLeftFlange6);


            // Non-flanged check valve. Its drawing name is a prefix of both flanged names above,
            // so a substring test on this name alone also matches the flanged forms.
            Armature armature7 = new Armature()
            {
                Id = 7,
                Name = "Zawór zwrotny",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Valve,
                Dwg = @"LIFEcad_spr_check_valve",
                Png = @"LIFEcad_spr_check_valve",

                Parm1Name = "check valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"
            };

            ArmatureList.Add(armature7);

            Armature armatureLeft7 = new Armature()
            {
                Id = 7,
                Name = "Zawór zwrotny",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Valve,
                Dwg = @"LIFEcad_spr_check_valve_l",
                Png = @"LIFEcad_spr_check_valve_l",

                Parm1Name = "check valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"
            };
            ArmatureList.Add(armatureLeft7);


            // Flanged shut-off valve. Unlike the flanged check valve, it has no mirrored entry.
            Armature armature8Flange = new Armature()
            {
                Id = 8,
                Name = "Zawór odcinający kołnierzowy",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Valve,
                Dwg = @"LIFEcad_spr_shut_off_valve_f",
                Png = @"LIFEcad_spr_shut_off_valve_f",

                Parm1Name = "flange shut-off valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"

            };

            ArmatureList.Add(armature8Flange);


            // Plain shut-off valve, Id 9. Its drawing name is also a prefix of the mushroom
            // variants at Ids 19 and 20.
            Armature armature9 = new Armature()
            {
                Id = 9,
                Name = "Zawór odcinający",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Valve,
                Dwg = @"LIFEcad_spr_shut_off_valve",
                Png = @"LIFEcad_spr_shut_off_valve",

                Parm1Name = "shut-off valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"
            };

            ArmatureList.Add(armature9);

            // From Id 10 on, every entry is typed Other, valves included, and none has a mirrored
            // partner. The flow indicator has one DN slot.
            Armature armature10 = new Armature()
            {
                Id = 10,
                Name = "Wskaźnik przepływu",
                Description ="",
                ParmCount = 1,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_flow_switch",
                Png = @"LIFEcad_spr_flow_switch",

                Parm1Name = "flow indicator diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"
            };

            ArmatureList.Add(armature10);

            // Entries with ParmCount 0 set no slot at all, so every Name, Prompt, Val and AttName
            // on them stays null. Code that reads slots should stop at ParmCount.
            Armature armature11 = new Armature()
            {
                Id = 11,
                Name = "Korek",
                Description = "",
                ParmCount = 0,
                EType = ElemetType.Other,
      
                Dwg = @"LIFEcad_spr_plug",
                Png = @"LIFEcad_spr_plug"

            };

            ArmatureList.Add(armature11);


            // Drain connection with no parameters, like the plug above and the flushing connection
            // below.
            Armature armature12 = new Armature()
            {
                Id = 12,
                Name = "Przyłącze odwadniająe (instalacja sucha)",
                Description = "",
                ParmCount = 0,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_drain_valve",
                Png = @"LIFEcad_spr_drain_valve"

            };

            ArmatureList.Add(armature12);

            Armature armature13 = new Armature()
            {
                Id = 13,
                Name = "Przyłącze do płukania",
                Description = "",
                ParmCount = 0,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_flush_connection",
                Png = @"LIFEcad_spr_flush_connection"

            };

            ArmatureList.Add(armature13);

            // The gate valve and butterfly valve below each have a single diameter slot under DN.
            Armature armature14 = new Armature()
            {
                Id = 14,
                Name = "Zasuwa",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_gate_valve",
                Png = @"LIFEcad_spr_gate_valve",

                Parm1Name = "gate valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"

            };

            ArmatureList.Add(armature14);

            Armature armature15 = new Armature()
            {
                Id = 15,
                Name = "Przepustnica, zawór motylkowy",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_butterfly_valve",
                Png = @"LIFEcad_spr_butterfly_valve",

                Parm1Name = "butterfly valve diameter",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"
            };

            ArmatureList.Add(armature15);

            // The alarm control valve is the only Other entry with two slots. Slot 2 holds the
            // valve type as free text under VALVE_TYPE.
            Armature armature16 = new Armature()
            {
                Id = 16,
                Name = "Zawór kontrolno-alarmowy",
                Description = "",
                ParmCount = 2,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_check_a_valve_f",
                Png = @"LIFEcad_spr_check_a_valve_f",

                Parm1Name = "alarm control valve diameter  [mm]",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]",

                Parm2Name = "valve type",
                Parm2AttName = "VALVE_TYPE",
                Parm2Val = "",
                Parm2Prompt = "Typ zaworu"

            };

            ArmatureList.Add(armature16);

            // The "not connected" marker and the long bend that follows both take no parameters.
            Armature armature17 = new Armature()
            {
                Id = 17,
                Name = "Brak łączenia",
                Description = "",
                ParmCount = 0,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_not_connected",
                Png = @"LIFEcad_spr_not_connected"

            };

            ArmatureList.Add(armature17);

            Armature armature18 = new Armature()
            {
                Id = 18,
                Name = "Kolanko długie",
                Description = "",
                ParmCount = 0,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_long_turn",
                Png = @"LIFEcad_spr_long_turn"


            };

            ArmatureList.Add(armature18);

            // The mushroom shut-off valves, Ids 19 and 20, use the same DN slot as the plain
            // shut-off valves but are typed Other, not Valve.
            Armature armature19 = new Armature()
            {
                Id = 19,
                Name = "Zawór odcinający (grzybkowy)",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_shut_off_valve_mushroom",
                Png = @"LIFEcad_spr_shut_off_valve_mushroom",

                Parm1Name = "mushroom valve diameter ",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"

            };

            ArmatureList.Add(armature19);


            Armature armature20Flange = new Armature()
            {
                Id = 20,
                Name = "Zawór odcinający kołnierzowy (grzybkowy)",
                Description = "",
                ParmCount = 1,
                EType = ElemetType.Other,

                Dwg = @"LIFEcad_spr_shut_off_valve_f_mushroom",
                Png = @"LIFEcad_spr_shut_off_valve_f_mushroom",

                Parm1Name = "mushroom valve diameter ",
                Parm1AttName = "DN",
                Parm1Val = "",
                Parm1Prompt = "Podaj średnicę [mm]"
            };

            // Added last, so it sits at the end of the list. Any entry appended after it takes
            // index 27 onward.
            ArmatureList.Add(armature20Flange);

        }
    }
}
