/*
 * Adds up equivalent pipe lengths for the fittings along one path of a graph of pipe points, and
 * lets the user set one attribute of a picked block in a running AutoCAD session. GetBOMFittings
 * walks the point indices in pathList[maxID] and looks each one up in gr.PointList and gr.slistEl.
 * From the point's flags, its slistEl count and, for interior points, an angle from its
 * neighbours, it picks elbow and tee allowances and adds them to the caller's equivalentLength
 * through Globals.GetEquivalentPipeLength. SetBlockAttrib attaches to AutoCAD over COM, has the
 * user pick a block reference, and rewrites one entry of its attribute table through GetAllAttribs
 * and SetupAttribs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using AutoCAD;
using Bridge;
using DataStructure;
using Globals = DataStructure.Globals;
using Translator;
using Microsoft.CSharp.RuntimeBinder;
namespace TallaRio
{
    public partial class commCAD : IBridgeCAD
    {
        /// <summary>
        /// NLog logger shared by every instance; the fitting walk uses it to record which allowance
        /// each point added.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        public static List<string> errorList = new List<string>();
        /// <summary>
        /// Holds one named integer setting together with a slot for a saved value.
        /// </summary>
        private class store
        {
            public string ID;
            public int value;
            public object backup;
        }
        /// <summary>
        /// Each entry pairs an AutoCAD system variable name with the int value listed beside it;
        /// backup starts null for every entry.
        /// </summary>
        private List<store> insertEnv = new List<store>() {
    new store(){ID="cmdecho", value = 1, backup=null},
    new store(){ID="regenmode", value = 0, backup  = null},
    new store(){ID="ATTREQ", value = 0, backup  = null },
    new store(){ID="EXPERT", value =2,  backup = null},
    new store(){ID="OSNAPCOORD", value =1,  backup = null} };
        /// <summary>
        /// COM ProgID that SetBlockAttrib passes to Marshal.GetActiveObject to find the running
        /// AutoCAD application.
        /// </summary>
        private string CAD_COM_LIBRARY = "AutoCAD.Application.23";
        /// <summary>
        /// equivalentLength is only ever added to, so the caller must zero it before starting a
        /// fresh total. dN is ref and leaves holding the last diameter used. Every index in
        /// pathList[maxID] must be valid in both gr.PointList and gr.slistEl.
        /// </summary>
        void GetBOMFittings(ref double dN, List<List<int>> pathList, ref double equivalentLength, int maxID, bool calculateDN, Gh gr)
        {
            logger.Info("GetEquivalentPipeLength");

            // A zero diameter falls back to 65 so the first lookup has a size; the same default is
            // applied again after each GetDN call below.
            if (dN == 0)
                dN = 65;


            // Index 0 and the last index are treated as ends. Every other index has both a
            // previous and a next point, which the angle calls below rely on. In a one-point path,
            // the only point is handled as an end.
            for (int i = 0; i < pathList[maxID].Count; i++)
            {

                if (gr.PointList[pathList[maxID][i]].BlockName != null && gr.PointList[pathList[maxID][i]].BlockName != string.Empty)
                {
                    if (gr.PointList[pathList[maxID][i]].BlockName.Contains("_50"))
                        gr.PointList[pathList[maxID][i]].BlockName.Replace("_50", "");
                    if (gr.PointList[pathList[maxID][i]].BlockName.Contains("_100"))
                        gr.PointList[pathList[maxID][i]].BlockName.Replace("_100", "");
                    if (gr.PointList[pathList[maxID][i]].BlockName.Contains("_200"))
                        gr.PointList[pathList[maxID][i]].BlockName.Replace("_200", "");
                }

                // An end counts only when its slistEl count is 0 or 1, and then only a bend or a
                // riser adds one 90-degree elbow; an end with two or more entries adds nothing.
                if (i == 0 || i == pathList[maxID].Count - 1)
                {
                    if (gr.slistEl[pathList[maxID][i]].Count == 1 || gr.slistEl[pathList[maxID][i]].Count == 0)
                    {


                        // IsLongArc picks the fitting key: "kolano" here and "kolano długi łuk" in
                        // the next block. The two tests are exclusive, so each end adds at most
                        // one elbow.
                        if (!gr.PointList[pathList[maxID][i]].IsLongArc )
                        {
                            if ((gr.PointList[pathList[maxID][i]].IsBend || gr.PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP_DOWN || gr.PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP || gr.PointList[pathList[maxID][i]].EType ==ElemetType.Riser_DOWN))
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(90,Globals.FactorC,"kolano",dN.ToString());
                                logger.Info("p1 kolano");
                            }

                        }
                        if(gr.PointList[pathList[maxID][i]].IsLongArc)
                        {
                            if ((gr.PointList[pathList[maxID][i]].IsBend || gr.PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP_DOWN || gr.PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP || gr.PointList[pathList[maxID][i]].EType == ElemetType.Riser_DOWN))
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", dN.ToString());
                                logger.Info("p2 kolano długi łuk");
                            }
                        }
                       
                    }
                }
                else
                {
                    // dN is re-read from the previous point's coordinates at each interior point.
                    // Because dN is ref, the new value also carries to later points, to the final
                    // end point, and back to the caller. If GetDN returns 0, the value drops back
                    // to 65.
                    if (calculateDN == true)
                    {
                        dN = gr.GetDN(gr.PointList[pathList[maxID][i - 1]].X, gr.PointList[pathList[maxID][i - 1]].Y, "");
                        if (dN == 0)
                            dN = 65;
                    }

                    // With one slistEl entry, the angle is computed from the previous, current and
                    // next coordinates. Riser types are tested first, so the bend and angle rules
                    // below apply only to other element types.
                    if (gr.slistEl[pathList[maxID][i]].Count == 1)
                    {
                        
                        double angle = Globals.GetAngle(gr.PointList[pathList[maxID][i - 1]].X, gr.PointList[pathList[maxID][i - 1]].Y, gr.PointList[pathList[maxID][i]].X, gr.PointList[pathList[maxID][i]].Y, gr.PointList[pathList[maxID][i + 1]].X, gr.PointList[pathList[maxID][i + 1]].Y);





                        // Riser_UP or Riser_DOWN adds one tee only when the angle is in (10, 180];
                        // any other angle adds nothing.
                        if (gr.PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP || gr.PointList[pathList[maxID][i]].EType == ElemetType.Riser_DOWN)
                        {
                            if (angle > 10 && angle <= 180)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0,Globals.FactorC,"trójnik lub czwórnik",dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                            }



                        }
                        else if (gr.PointList[pathList[maxID][i]].EType == ElemetType.Riser_UP_DOWN)
                        {

                            // Riser_UP_DOWN adds two tee allowances whatever the angle.
                            equivalentLength += 2 * Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                            logger.Info("2x trójnik lub czwórnik");

                        }
                        else
                        {
                            // For a short-arc point, the bend flag overrides the angle and adds
                            // two 90-degree elbows.
                            if (!gr.PointList[pathList[maxID][i]].IsLongArc)
                            {
                                if (gr.PointList[pathList[maxID][i]].IsBend)
                                {
                                    equivalentLength += 2 * Globals.GetEquivalentPipeLength(90,Globals.FactorC,"kolano",dN.ToString());
                                    logger.Info("2x kolano");
                                }
                                else
                                {


                                    // The bins don't overlap, so at most one fires: (10,55] adds a
                                    // 45, (55,100] a 90, (100,145] a 45 plus a 90, and (145,180]
                                    // two 90s. Angles of 10 or less, or above 180, add nothing.
                                    // For example, an angle of 120 falls in (100,145] and adds the
                                    // 45-degree and 90-degree "kolano" values.
                                    if(angle > 10 && angle <= 55)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(45,Globals.FactorC,"kolano",dN.ToString());
                                        logger.Info("kolano");
                                    }
                                    if (angle > 55 && angle <= 100)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(90,Globals.FactorC,"kolano",dN.ToString());
                                        logger.Info("kolano");
                                    }
                                    if (angle > 100 && angle <= 145)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(45,Globals.FactorC,"kolano",dN.ToString());
                                        equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", dN.ToString());
                                        logger.Info("2x kolano");
                                    }
                                    if (angle > 145 && angle <= 180)
                                    {
                                        equivalentLength += 2*Globals.GetEquivalentPipeLength(90,Globals.FactorC,"kolano",dN.ToString());
                                        logger.Info("2x kolano");
                                    }
                                    



                                }
                            }
                            // Long-arc points use the same bins. The 90-degree parts use "kolano
                            // długi łuk", but the 45-degree part still uses "kolano".
                            if (gr.PointList[pathList[maxID][i]].IsLongArc)
                            {
                                if (gr.PointList[pathList[maxID][i]].IsBend)
                                {
                                    equivalentLength += 2 * Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", dN.ToString());
                                    logger.Info("2x kolano długi łuk");
                                }
                                else
                                {


                                    if (angle > 10 && angle <= 55)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(45,Globals.FactorC,"kolano",dN.ToString());
                                        logger.Info("kolano");
                                    }
                                    if (angle > 55 && angle <= 100)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", dN.ToString());
                                        logger.Info("kolano długi łuk");
                                    }
                                    if (angle > 100 && angle <= 145)
                                    {
                                        equivalentLength += Globals.GetEquivalentPipeLength(45, Globals.FactorC, "kolano", dN.ToString());
                                        equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", dN.ToString());
                                        logger.Info("kolano");
                                        logger.Info("kolano długi łuk");
                                    }
                                    if (angle > 145 && angle <= 180)
                                    {
                                        equivalentLength += 2 * Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", dN.ToString());
                                        logger.Info("2x kolano długi łuk");
                                    }
                                }

                            }
                        }
                    }


                    // With two slistEl entries, every case adds a tee except a short-arc, non-bend
                    // point whose angle is in [0,10].
                    if (gr.slistEl[pathList[maxID][i]].Count == 2)
                    {
                        double angle = Globals.GetAngle(gr.PointList[pathList[maxID][i - 1]].X, gr.PointList[pathList[maxID][i - 1]].Y, gr.PointList[pathList[maxID][i]].X, gr.PointList[pathList[maxID][i]].Y, gr.PointList[pathList[maxID][i + 1]].X, gr.PointList[pathList[maxID][i + 1]].Y);

                        if (!gr.PointList[pathList[maxID][i]].IsLongArc)
                        {
                            if (gr.PointList[pathList[maxID][i]].IsBend)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0,Globals.FactorC,"trójnik lub czwórnik",dN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano");
                            }
                            else
                            {


                                // For a short-arc, non-bend point: [0,10] adds nothing and
                                // (80,100] adds a tee alone. Any other angle, including negatives
                                // and angles in (10,80], adds a tee plus a 90-degree "kolano".
                                if (angle >= 0 && angle <= 10)
                                {

                                }
                                else if (angle > 80 && angle <= 100)
                                {
                                    equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                    logger.Info("trójnik lub czwórnik");
                                }
                                else
                                {
                                    equivalentLength += Globals.GetEquivalentPipeLength(0,Globals.FactorC,"trójnik lub czwórnik",dN.ToString());
                                    equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", dN.ToString());
                                    logger.Info("trójnik lub czwórnik");
                                    logger.Info("kolano długi łuk");

                                }
                            
                                
                            }
                        }
                        else if (gr.PointList[pathList[maxID][i]].IsLongArc)
                        {
                            // A long-arc point adds a tee plus a 90-degree "kolano długi łuk"
                            // whether or not IsBend is set, and its angle is never used.
                            if (gr.PointList[pathList[maxID][i]].IsBend)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano długi łuk");

                            }
                            else
                            {

                                equivalentLength += Globals.GetEquivalentPipeLength(0,Globals.FactorC,"trójnik lub czwórnik",dN.ToString());
                                equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano długi łuk", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                                logger.Info("kolano długi łuk");

                            }

                        }

                    }
                    // The three count tests are exclusive, and an interior point with a count of 0
                    // adds nothing. With three or more entries, a bend adds two tees and one
                    // 90-degree elbow without computing the angle.
                    if (gr.slistEl[pathList[maxID][i]].Count >= 3)
                    {
                        if (gr.PointList[pathList[maxID][i]].IsBend)
                        {

                            equivalentLength += 2*Globals.GetEquivalentPipeLength(0,Globals.FactorC,"trójnik lub czwórnik",dN.ToString());
                            equivalentLength += Globals.GetEquivalentPipeLength(90, Globals.FactorC, "kolano", dN.ToString());
                            logger.Info("2x trójnik lub czwórnik");
                            logger.Info("kolano");
                        }
                        else
                        {
                            double angle = Globals.GetAngle(gr.PointList[pathList[maxID][i - 1]].X, gr.PointList[pathList[maxID][i - 1]].Y, gr.PointList[pathList[maxID][i]].X, gr.PointList[pathList[maxID][i]].Y, gr.PointList[pathList[maxID][i + 1]].X, gr.PointList[pathList[maxID][i + 1]].Y);

                            // For a non-bend point: [0,10] adds nothing and (80,100] adds one tee.
                            // Anything else adds two tees plus two 45-degree elbows; for example,
                            // an angle of 45 adds 2 tees and 2 "kolano" values at 45.
                            if (angle >= 0 && angle <= 10)
                            {
                               
                            }
                            else if (angle > 80 && angle <= 100)
                            {
                                equivalentLength += Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                logger.Info("trójnik lub czwórnik");
                            }
                            else
                            {
                                equivalentLength += 2 * Globals.GetEquivalentPipeLength(0, Globals.FactorC, "trójnik lub czwórnik", dN.ToString());
                                equivalentLength += 2 * Globals.GetEquivalentPipeLength(45, Globals.FactorC, "kolano", dN.ToString());
                                logger.Info("2x trójnik lub czwórnik");
                                logger.Info("2x kolano");
                            }
                        }

                    }

                }
            }





        }

        /// <summary>
        /// Lets the user pick one block reference and overwrite the value stored under attribName,
        /// showing prompt at the pick. A wrong pick prints a message and returns without throwing;
        /// only a missing application or document throws.
        /// </summary>
        public void SetBlockAttrib(string attribName, string attribVal, string prompt)
        {
            // Marshal.GetActiveObject attaches to an instance that is already running under
            // CAD_COM_LIBRARY; it does not start one.
            AcadApplication app = Marshal.GetActiveObject(CAD_COM_LIBRARY) as AcadApplication;
            if (app != null && app.ActiveDocument != null)
            {
                // Brings the AutoCAD window forward by its caption so that the pick prompt is in
                // front of the user.
                Interaction.AppActivate(app.Caption);
                object j = new object();
                object m = new object();
                try
                {
                    // GetEntity fills j with the picked entity and m with the pick point. If it
                    // throws, for example on a cancelled pick, the message is printed and the
                    // method returns.
                    app.ActiveDocument.Utility.GetEntity(out j, out m, prompt);
                }
                catch (Exception)
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                if (j == null)
                    return;
                var obj = (AcadEntity)j;
                // Only block references carry the attribute table this method edits, so any other
                // entity type is refused.
                if (obj.ObjectName != "AcDbBlockReference")
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                AcadBlockReference block = obj as AcadBlockReference;

                Hashtable attribs = GetAllAttribs(block);
                // A Hashtable indexer returns null for a missing key. This test therefore rejects
                // a block without attribName as well as one whose stored value is null.
                if (attribs[attribName] == null)
                {
                    Print("Wybrano niewłaściwy obiekt.");
                    return;
                }
                else
                {
                    attribs[attribName] = attribVal;
                }
                // The new value reaches the drawing only when the edited table is passed back
                // through SetupAttribs.
                SetupAttribs(block, attribs);

            }
            else
                throw new Exception(Trans.T("Nie odnaleziono środowiska CAD"));
        }
    }
}
