/*
 * Supplies members of commCAD, a partial class implementing IBridgeCAD, almost all of them by
 * passing their arguments unchanged to toII and returning its result, so behaviour, exceptions and
 * side effects come from toII. Two members do local work: RemoveComponentEntity walks the XData of
 * known AutoCAD entity types before delegating, and GetVerticesOfPolyline turns a polyline's flat
 * coordinate array into Vertices without touching toII. AddXObj does neither and just reports
 * true. Every forwarding member dereferences the shared toII field, which must therefore be
 * assigned before any of them is called.
 */
using DataStructure;
using System.Collections.Generic;
using AutoCAD;
using Bridge;
using NLog;

namespace TallaRio
{
    public partial class commCAD:IBridgeCAD
    {

        public bool MoveSelectedEntities(double[] selectionPoint)
        {
            return toII.MoveSelectedEntities(selectionPoint);
        }


        /// <summary>
        /// Tests the entity as circle, line, polyline, block reference and multileader in that
        /// order, and only the first matching branch runs; any other object, null included, fails
        /// every is test and goes straight to toII. Whichever branch runs, the return value is
        /// always that of toII.RemoveComponentEntity.
        /// </summary>
        public bool RemoveComponentEntity(object modelspace, object entity, int indicatorComponent)
        {

            if (entity is AcadCircle)
            {
                var element = (AcadCircle)entity;

                // The foreach casts each XData item to EntityComponent and stops at the first
                // whose indicator equals indicatorComponent, or after the last item.
                foreach (EntityComponent componente in element.GetXData())
                {
                    if (componente.indicator == indicatorComponent)
                    break;
                }
            }
            else if (entity is AcadLine)
            {
                var element = (AcadLine)entity;

                foreach (EntityComponent componente in element.GetXData())
                {
                    if (componente.indicator == indicatorComponent)
                    break;
                }
            }
            else if (entity is AcadPolyline)
            {
                var element = (AcadPolyline)entity;

                foreach (EntityComponent componente in element.GetXData())
                {
                    if (componente.indicator == indicatorComponent)
                    break;
                }
            }
            else if (entity is AcadBlockReference)
            {
                var element = (AcadBlockReference)entity;
                // GetAttributes()[0] is only read when the block reference has at least one attribute.
                var par1 = element.HasAttributes ? element.GetAttributes()[0] : null;

                foreach (EntityComponent componente in element.GetXData())
                {
                    if (componente.indicator == indicatorComponent)
                    break;
                }
            }
            else if (entity is AcadMLeader)
            {
                var element = (AcadMLeader)entity;

                foreach (EntityComponent componente in element.GetXData())
                {
                    if (componente.indicator == indicatorComponent)
                    break;
                }
            }

             // toII receives the original entity object, not the cast element, together with
             // modelspace and indicatorComponent unchanged.
             return toII.RemoveComponentEntity(modelspace,entity,indicatorComponent);

        }

        public object CreateSSet()
        {
            return toII.CreateSSet();
        }

        public object CreateBlock(Vertices vertices,object blockEntitys)
        {
            return toII.CreateBlock(vertices, blockEntitys);
        }

        public void CreateSelEvent(IBridgeCAD frmPrincipal)
        {
            toII.CreateSelEvent(frmPrincipal);
        }

        public Vertices GetMidVertice(string verticeId)
        {
            return toII.GetMidVertice(verticeId);
        }

        public void SelectOnScreen()
        {
            toII.SelectOnScreen();
        }

        public bool MoveSelectedVetexAndEdges(double[] selectionPoint)
        {
            return toII.MoveSelectedVetexAndEdges(selectionPoint);
        }

        public bool SetSelectedEntitiesColor(Colors color)
        {
            return toII.SetSelectedEntitiesColor(color);
        }



        public ElemetType GetTipoEntityFromID(string id)
        {
            return toII.GetTipoEntityFromID(id);
        }

        public void MarkTubeaux()
        {
            toII.MarkTubeaux();
        }

        public string ZoomToInserction()
        {
            return toII.ZoomToInserction();
        }

        public void ReDrawSelectedEntities()
        {
            toII.ReDrawSelectedEntities();
        }

        /// <summary>
        /// Angle conversion is done entirely by toII; no arithmetic happens here.
        /// </summary>
        public double PasaARadianes(double angle)
        {
            return toII.PasaARadianes(angle);
        }

        public double PasaAGrados(double angle)
        {
            return toII.PasaAGrados(angle);
        }

        public Vertices GetVerticesFromMidPoint(string id, double[] pPosition)
        {
            return toII.GetVerticesFromMidPoint(id, pPosition);
        }

        public Vertices GetVerticesFromID(ElemetType type, string id)
        {
            return toII.GetVerticesFromID(type, id);
        }

        public VerticesForm GetVerticesForm(string id)
        {
            return toII.GetVerticesForm(id);
        }

        public double[] UsePolarPoint(double[] selectPoint, int angleArea, double dLongitude)
        {
            return toII.UsePolarPoint(selectPoint, angleArea, dLongitude);
        }

        public Vertices GetNodeVertices(string Id)
        {
            return toII.GetNodeVertices(Id);
        }

     
        
        /// <summary>
        /// Returns true without calling toII or touching any state.
        /// </summary>
        public bool AddXObj()
        {
            return true;
        }

        /// <summary>
        /// id and type are filled in by toII's call; this method only passes them through as out
        /// arguments.
        /// </summary>
        public DataStructure.Vertices GetSelectedEntity(out string id, out DataStructure.ElemetType type)
        {
            return toII.GetSelectedEntity(out id,out type);
        }

        /// <summary>
        /// The result is typed dynamic, so its members are bound only at run time by the caller.
        /// </summary>
        public dynamic MidTransferVertices(object element)
        {
            return toII.MidTransferVertices(element);
        }

        public void Save()
        {
            toII.Save();
        }

        public bool SaveAs(string directorio, string Nombre)
        {

            return  toII.SaveAs(directorio,Nombre);
        }

        public bool Open(string directorio)
        {
            return toII.Open(directorio);
        }

        public void CloseAutocad()
        {
           
            toII.CloseAutocad();
        }

        public void mostrarposicion()
        {
            toII.mostrarposicion();
        }

        public void dibujartubo(double[] puntodrawtubo)
        {
            toII.dibujartubo(puntodrawtubo);
        }

        public void AbrirPhPa7(string filePath)
        {
            toII.AbrirPhPa7(filePath);
        }

        public void AbrirPhPa7Prof(string filePath)
        {
            toII.AbrirPhPa7Prof(filePath);
        }

        public bool IsOpen()
        {
            return toII.IsOpen();
        }

        public bool CalculatePreviewPhPa7()
        {
            return toII.CalculatePreviewPhPa7();
        }

        public bool DockPhPa7()
        {
            return toII.DockPhPa7();
        }

        public void InicializarClsBridge()
        {
            toII.InicializarClsBridge();
        }

        public string GiveProjectPhPa7()
        {
            return toII.GiveProjectPhPa7();
        }

        public void BajarVentanaPhPa7()
        {

           toII.BajarVentanaPhPa7();
            
        }

        public void AumentarAlturaVentanaPhPa7()
        {            
            toII.AumentarAlturaVentanaPhPa7();
        }

        public void DisminuirAlturaVentanaPhPa7()
        {
            toII.DisminuirAlturaVentanaPhPa7();
        }

        public bool BlockAdded(object pBlock)
        {
            return toII.BlockAdded(pBlock);
        }

        public bool IsSelectableElement()
        {
            return  toII.IsSelectableElement();
        }

        /// <summary>
        /// Builds the vertex list locally, without toII; Poly is late bound, so any object with a
        /// Coordinates member is accepted.
        /// </summary>
        public dynamic GetVerticesOfPolyline(dynamic Poly)
        {
            var verticesPol = new List<Vertices>();

            // Coordinates is read as a flat x, y, x, y sequence and converted to double[] at run
            // time; if the member is missing or not convertible, the runtime binder throws.
            double[] arrVertices = Poly.Coordinates;

            // Stepping by 2 with the bound Length - 1 keeps i + 1 in range: [0,0, 5,0, 5,3] gives
            // (0,0), (5,0), (5,3), while a length of 5 gives two vertices and drops the last
            // value; an empty array gives an empty list.
            for (var i = 0; i < arrVertices.Length - 1; i += 2)
            {
                // Each vertex gets a null id, its own two-element array and type POLIZ.
                verticesPol.Add(new Vertices(null, new[] { arrVertices[i], arrVertices[i + 1] }, ElemetType.POLIZ));

            }


            // The List<Vertices> is handed back typed as dynamic.
            return verticesPol;
        }

        public void AgregarMarkersE30G78R3()
        {
            toII.AgregarMarkersE30G78R3();
        }

        public List<Marker> GetAllMarkers()
        {
           return toII.GetAllMarkers();
        }

        public void CerrarVentanaPhPa7()
        {
          toII.CerrarVentanaPhPa7();
        }

        public void RedPositionMarkers()
        {
            toII.RedPositionMarkers();
        }
    }
}
