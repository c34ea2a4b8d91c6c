/*
 * Keeps a list of shape panels on a host control in step with shape data, and lets the operator
 * draw, select and delete shapes there. FromShapeList and ToShapeList turn shape objects into
 * panels and back, and both FromShapeList forms replace every panel that is already shown.
 * CreateNewShape starts a panel that follows the mouse; when that panel reports it is closed, the
 * manager drops it if it is too small and may start another of the same type. While no shape is
 * being drawn, a mouse press on the host selects the first panel under the cursor.
 * ContainerControl must be set before any method that touches the host is called.
 */
using Brilato.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TubeForms
{
    public class nqShapeManager : Component
    {
        public static readonly Color DefaultPanelForeColor = Color.Red;
        private Color panelForeColor = DefaultPanelForeColor;

        public EventHandler ShapeClosedEvent;

        // Size at which panel will be deleted
        private static readonly Size minSize = new Size(16, 16);

        /// <summary>
        /// Returns null for a null list, and a new panel for each shape otherwise. Polygon points
        /// are copied into a new list, so later edits to the panel's points leave the shape
        /// untouched. MakeRegion must run after Location, Size and the points are set, because it
        /// records the position and clips the panel to its outline.
        /// </summary>
        public static List<nqShapePanel> ShapeListToShapePanelList(List<nqShape> shapeList)
        {
            if (shapeList == null)
            {
                return null;
            }
            List<nqShapePanel> spList = new List<nqShapePanel>();
            foreach (nqShape shape in shapeList)
            {
                nqShapePanel panel = new nqShapePanel(shape.ShapeType)
                {
                    Location = shape.Location,
                    StartPoint = shape.Location,
                    Size = shape.Size
                };
                if (shape.ShapeType == nqShapeType.Polygon)
                {
                    List<Point> shapePointList = shape.PolygonPoints;
                    panel.PolygonPoints = shapePointList.GetRange(0, shapePointList.Count);
                }
                panel.MakeRegion();
                spList.Add(panel);
            }
            return spList;
        }

        public Control ContainerControl { get; set; }

        public Color PanelForeColor
        {
            get { return panelForeColor; }
            set { panelForeColor = value; }
        }

        private List<nqShapePanel> shapePanelList = new List<nqShapePanel>();

        bool attachedToContainerControl_MouseDown = false;

        /// <summary>
        /// The host's MouseDown handler is hooked only once; the flag guards this here, in the
        /// other FromShapeList and in CreateNewShape. A null list leaves an empty panel list
        /// instead of null, so later foreach loops still work.
        /// </summary>
        public void FromShapeList(List<nqShape> shapeList)
        {
            if (!attachedToContainerControl_MouseDown)
            {
                ContainerControl.MouseDown += new MouseEventHandler(ContainerControl_MouseDown);
                attachedToContainerControl_MouseDown = true;
            }

            DeleteAllShapePanels();
            shapePanelList = ShapeListToShapePanelList(shapeList);
            if (shapePanelList != null)
            {
                foreach (nqShapePanel panel in shapePanelList)
                {
                    panel.ForeColor = PanelForeColor;
                    ContainerControl.Controls.Add(panel);
                }
            }
            else
            {
                shapePanelList = new List<nqShapePanel>();
            }
            ContainerControl.Invalidate();
        }

        /// <summary>
        /// Each non-null inner list is copied shape by shape and mapped to screen coordinates
        /// before panels are built, so the caller's shapes are not changed. Its panels take the
        /// colour at the same position in foreColors, which must therefore have an entry for each
        /// position used. The panels of all lists are gathered in one panel list.
        /// </summary>
        public void FromShapeList(List<List<nqShape>> listOfShapeLists, List<Color> foreColors, Func<nqShape, nqShape> ImageToScreenTransform)
        {
            if (!attachedToContainerControl_MouseDown)
            {
                ContainerControl.MouseDown += new MouseEventHandler(ContainerControl_MouseDown);
                attachedToContainerControl_MouseDown = true;
            }

            DeleteAllShapePanels();
            listOfShapeLists.ForEach(shapeList =>
            {
                if (shapeList != null)
                {
                    List<nqShape> transformed = new List<nqShape>();
                    int index = listOfShapeLists.IndexOf(shapeList);
                    shapeList.ForEach(shape =>
                    {
                        transformed.Add(ImageToScreenTransform(shape.Copy()));
                    });
                    List<nqShapePanel> localShapePanelList = ShapeListToShapePanelList(transformed);
                    if (localShapePanelList != null)
                    {
                        foreach (nqShapePanel panel in localShapePanelList)
                        {
                            panel.ForeColor = foreColors[index];
                            ContainerControl.Controls.Add(panel);
                        }
                        shapePanelList.AddRange(localShapePanelList);
                    }
                }
            });
            ContainerControl.Invalidate();
        }

        /// <summary>
        /// Walks the host's controls rather than the panel list, so every shape panel on the host
        /// moves. Each shift is counted from the top stored by MakeRegion, so shifts do not add up:
        /// a shift of 10 and then of 15 leaves the panel 15 below that top.
        /// </summary>
        public void RecalculateVerticalShapePosition(int yShift)
        {
            if (shapePanelList == null)
            {
                return;
            }
            foreach (var shape in ContainerControl.Controls)
            {
                nqShapePanel panel = shape as nqShapePanel;
                if (panel != null)
                {
                    panel.ApplyVerticalShift(yShift);
                }
            }
        }

        public void ShapesSetVisibleState(bool visible)
        {
            if (shapePanelList == null)
            {
                return;
            }
            foreach (var shape in ContainerControl.Controls)
            {
                nqShapePanel panel = shape as nqShapePanel;
                if (panel != null)
                {
                    panel.Visible = visible;
                }
            }
        }

        /// <summary>
        /// Rebuilds shapes from each panel's current location and size. Polygon points are copied,
        /// and an unknown shape type adds nothing.
        /// </summary>
        public List<nqShape> ToShapeList()
        {
            List<nqShape> shapeList = new List<nqShape>();
            foreach (nqShapePanel panel in shapePanelList)
            {
                switch (panel.ShapeType)
                {
                    case nqShapeType.Rectangle:
                        shapeList.Add(new nqShapeRectangle(panel.Location, panel.Size));
                        break;
                    case nqShapeType.Ellipse:
                        shapeList.Add(new nqShapeEllipse(panel.Location, panel.Size));
                        break;
                    case nqShapeType.Polygon:
                        shapeList.Add(new nqShapePolygon(panel.Location, panel.Size,
                            panel.PolygonPoints.GetRange(0, panel.PolygonPoints.Count)));
                        break;
                }
            }
            return shapeList;
        }

        /// <summary>
        /// Clears every selection first, so once the new panel is closed and marked selected it is
        /// the only selected panel. The panel must be added to the host before
        /// AttachToParentEvents, which hooks the mouse events of the panel's parent. It starts at
        /// size zero, and the parent's mouse events grow it.
        /// </summary>
        public void CreateNewShape(nqShapeType shapeType, bool setAutoCreateShapesFlag)
        {
            if (!attachedToContainerControl_MouseDown)
            {
                ContainerControl.MouseDown += new MouseEventHandler(ContainerControl_MouseDown);
                attachedToContainerControl_MouseDown = true;
            }

            if (setAutoCreateShapesFlag)
            {
                autoCreateNewShapes = true;
            }
            foreach (nqShapePanel panel in shapePanelList)
            {
                panel.Selected = false;
            }
            newShapePanel = new nqShapePanel(shapeType);
            newShapePanel.ForeColor = PanelForeColor;
            newShapePanel.Size = new Size(0, 0);
            newShapePanel.ShapePanelClosedEvent += new EventHandler(ShapePanelClosedEventHandler);
            ContainerControl.Controls.Add(newShapePanel);
            newShapePanel.AttachToParentEvents();
            shapePanelList.Add(newShapePanel);
        }

        /// <summary>
        /// Clears the repeat flag before closing, so the close handler does not start another
        /// shape. Needs a shape that is still being drawn.
        /// </summary>
        public void CloseNewShape()
        {
            autoCreateNewShapes = false;
            newShapePanel.CloseShape();
        }

        public void DeleteSelectedShapePanels()
        {
            // ToArray takes a snapshot, so panels can be removed from the list while the loop
            // runs.
            var tmpShapePanelList = shapePanelList.Where(panel => panel.Selected).ToArray();
            foreach (var shapePanel in tmpShapePanelList)
            {
                ContainerControl.Controls.Remove(shapePanel);
                shapePanelList.Remove(shapePanel);
                shapePanel.Dispose();
            }
        }

        public void DeleteAllShapePanels()
        {
            foreach (nqShapePanel panel in shapePanelList)
            {
                panel.Selected = true;
            }
            DeleteSelectedShapePanels();
        }

        /// <summary>
        /// A point in host coordinates is mapped through screen coordinates into each panel's
        /// client space and tested against its clipping region. Only the first match in list order
        /// is selected, and every other panel is deselected, so a later panel lying on top is not
        /// picked.
        /// </summary>
        private void FindSelectedShapePanel(Point aParentLocation)
        {
            bool foundShape = false; // stop looking after first shape found
            foreach (var shape in shapePanelList)
            {
                var pointInScreen = shape.Parent.PointToScreen(aParentLocation);
                var clientPoint = shape.PointToClient(pointInScreen);

                if (
                    shape.Region.IsVisible(clientPoint)
                    && !foundShape
                )
                {
                    shape.Selected = true;
                    foundShape = true;
                }
                else
                {
                    shape.Selected = false;
                }

            }
        }

        nqShapePanel newShapePanel = null;

        private bool autoCreateNewShapes;

        private void ShapePanelClosedEventHandler(object sender, EventArgs e)
        {
            newShapePanel.ShapePanelClosedEvent -= ShapePanelClosedEventHandler;
            nqShapeType shapeType = newShapePanel.ShapeType;
            // The closed panel is the only selected one, so deleting the selected panels drops
            // just it. For example, a 10 by 40 rectangle fails the 16 pixel width, and a polygon
            // with two points is dropped whatever its size.
            if ((newShapePanel.Width < minSize.Width) || (newShapePanel.Height < minSize.Height)
                || ((shapeType == nqShapeType.Polygon) && (newShapePanel.PolygonPoints.Count < 3)))
            {
                DeleteSelectedShapePanels();
            }
            newShapePanel = null;

            if (ShapeClosedEvent != null)
            {
                ShapeClosedEvent(this, null);
            }

            if (autoCreateNewShapes)
            {
                // Automatically generate new shapes for the user
                CreateNewShape(shapeType, false);
            }
        }

        private void ContainerControl_MouseDown(object sender, MouseEventArgs e)
        {
            // A press while a shape is being drawn belongs to the drawing, so selection is
            // skipped.
            if (newShapePanel == null)
            {
                FindSelectedShapePanel(e.Location);
            }
        }

    }
}
