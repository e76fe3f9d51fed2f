/*
 * Defines the contract a chart control implements so calling code can draw named curves,
 * annotations, histograms and density plots, manage several Y axes and markers, and react to
 * mouse, selection and marker events without knowing the control type. The enums and structs
 * describe series and axes: CurveStyle goes to AddSeries, and AxisInfo goes to AddYAxis and
 * SetYAxisType. Curves are addressed by name or by integer index, and Y axes by the integer that
 * AddYAxis returns or GetYAxisId looks up. Many queries return their results through ref
 * parameters instead of return values.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using SciChart.Core;
using Color = System.Windows.Media.Color;


namespace ML.GraphManager
{

    /// <summary>
    /// Carried in AxisInfo.alignment; Right is 0, so a default AxisInfo has Right alignment.
    /// </summary>
    public enum Alignment
    {
        Right,
        Left
    }

    /// <summary>
    /// Used by CurveStyle.annotationType and AddAnnotation; it mixes annotation kinds and series
    /// kinds in one list, with LineAnnotation as 0 and so the default.
    /// </summary>
    public enum AnnotationType
    {
        LineAnnotation,
        LineAndBoxAnnotation,
        LineSeries,
        ScatterSeries,
        Histogram,
        BarSeries,
        SmoothedColorDensitySeries,
        LogAnnotation
    }

    /// <summary>
    /// Used by CurveStyle.pointMarker; a default CurveStyle gets Point, the 0 value.
    /// </summary>
    public enum PointShape
    {
        Point,
        Ellipse,
        ScatterPoint,
        Square,
        Triangle,
        TriangleDown,
        Cross,
        XCross,
        Diamond,

    }

    /// <summary>
    /// A default AxisInfo has a null name and format, Right alignment and Linear type, because each
    /// enum field takes its 0 member.
    /// </summary>
    public struct AxisInfo
    {
        public string name;
        public System.Windows.Media.Color color;
        public Alignment alignment;
        public AxisNumericType type;
        public string format;
    }

    public enum AxisNumericType
    {
        Linear,
        Logarithmic
    }

    /// <summary>
    /// Being a struct, an unset CurveStyle has annotationType LineAnnotation, YAxisIndex 0, Opacity
    /// 0 (the byte allows 0 to 255), Fill and IsSorted false, and a null dashArray.
    /// </summary>
    public struct CurveStyle
    {
        public AnnotationType annotationType;
        public System.Windows.Media.Color color;
        public int YAxisIndex;
        public PointShape pointMarker;
        public double[] dashArray;
        public byte Opacity;
        public bool Fill;
        public bool IsSorted;
    }

    /// <summary>
    /// Separate from AnnotationType with different numbering: SmoothedColorDensitySeries is 0 here
    /// but 6 there, so a numeric cast between the two enums does not keep the name.
    /// </summary>
    public enum InitialGraphType
    {
        SmoothedColorDensitySeries,
        LineSeries,
        ScatterSeries,
        Histogram
    }

    /// <summary>
    /// Handed to Refresh and UnzoomAll by the caller; the chart control that implements IGraph
    /// reads it.
    /// </summary>
    public struct AutoScaleInfo
    {
    }

    /// <summary>
    /// Signature of the getMarkerValue event, which reports one x,y pair.
    /// </summary>
    public delegate void GetMarkersValue(double x, double y);

    public interface IGraph
    {
        /// <summary>
        /// The color is nullable and defaults to null.
        /// </summary>
        void Draw(string curveName, double[] x, double[] y, InitialGraphType initialGraphType, Color? c = null);
        void AddAnnotation(string name, AnnotationType annotationType,
                           Color color, bool fillArea,
                           double[] x, double[] y, int _YAxisIndex = 0);

        void AddColoringAnnotation(List<string> curvesName, List<SortedDictionary<double, double>> curvesValue, List<Color> colors);
        void ShowAnnotation(string name, bool bringToFront = false, bool sendToBack = false);
        void ShowAnnotationStarting(string name, bool bringToFront = false, bool sendToBack = false);
        void HideAnnotation(string name);
        void HideAnnotationStarting(string name);
        /// <summary>
        /// Fills the four ref arguments; xAxisId defaults to 0.
        /// </summary>
        void GetGraphMinMaxScale(ref double minX, ref double maxX, ref double minY, ref double maxY, int xAxisId = 0);
        void Clear(string name);
        void Refresh(int CurveIndex, bool IsPositive = false);
        void RefreshDynamically(int CurveIndex, double xAxisShow);
        void getHistogramGrid(ref double[,] grid);
        /// <summary>
        /// Takes the same bounds, marker positions and grid as UpdateYHistogram, but also returns
        /// stdDeviation and histRange through ref; UpdateYHistogram has no outputs.
        /// </summary>
        void UpdateXHistogram(double minX, double maxX, double minY, double maxY,
                              double markerX1, double markerX2, double markerY1, double markerY2,
                              double[,] grid, ref double stdDeviation, ref double histRange, int xAxisId = 0);
        void UpdateYHistogram(double minX, double maxX, double minY, double maxY,
                              double markerX1, double markerX2, double markerY1, double markerY2,
                              double[,] grid, int xAxisId = 0);
        string GraphTitle { get; set; }
        string XUnit { get; set; }
        string YUnit { get; set; }
        string X2Unit { get; set; }
        double X2Factor { get; set; }

        /// <summary>
        /// Returns a bool alongside the four marker coordinates written through ref.
        /// </summary>
        bool GetMarkersLocation(ref double markerX1, ref double markerX2, ref double markerY1, ref double markerY2);

        bool IsPeriodic { get; set; }
        bool IsColorGraded { get; set; }
        bool LightTheme { get; set; }

        void EnableZoomX();
        void EnableZoomXY();
        void EnablePan();
        void EnablePanAndZoom();
        void EnableMarker(bool enable);

        void AddMarker();
        /// <summary>
        /// Every bound defaults to NaN, so a call with only xAxisId leaves all four bounds unset.
        /// </summary>
        void AddMarkers(int xAxisId = 0, double minGraphX = double.NaN, double maxGraphX = double.NaN, double minGraphY = double.NaN, double maxGraphY = double.NaN);
        void RemoveMarkers();

        void DeleteMarker();

        /// <summary>
        /// The supplied function takes two double arrays and returns an array of strings.
        /// </summary>
        void InitializeGetMarkerMessagesFunc(Func<double[], double[], string[]> getMarkerMessages);

        /// <summary>
        /// The interface exposes each event together with a public On method, so any holder of an
        /// IGraph can invoke the handlers, not just the control.
        /// </summary>
        event EventHandler StopAutoScalingRequestedByGraph;
        void OnStopAutoScalingRequestedByGraph(object sender, EventArgs e);
        event EventHandler GraphMousedown;
        void OnGraphMousedown(object sender, EventArgs e);

        event GetMarkersValue getMarkerValue;

        event EventHandler MarkersDrag;
        void OnMarkersDragging();
        void ChangeUnit(string xUnit, string yUnit);
        void SetAxes(double x1Max, string x1Unit, double x2Max, string x2Unit, string yUnit);
        int GetNumberOfCurves();
        void RemoveCurveAt(int index);
        int NumberOfSeriesStartingWith(string curveName);

        event MouseEventHandler GraphMouseMove;
        void OnMouseMove(object sender, MouseEventArgs e);
        void GetMouseCoordinates(double eX, double eY, ref double xCoord, ref double yCoord, int xAxisId = 0);

        event EventHandler SeriesSelection;
        void OnSeriesSelection(object sender, EventArgs e);
        bool IsCurveSelected();
        void DeleteSelectedCurve();
        void AddSeriesSelectionEvent();
        string GetSelectedCurveName();
        void HideAndClearAll();
        double GetSurfaceHashCode();
        void SetBorderColorAndThickness(Color color, double Borderthickness);
        void SetGraphColor(System.Drawing.Color graphBackgroundColor, System.Drawing.Color graphElementsColor);
        void SetGraphTitle(string name);
        void GetInitialGraphScale(ref double xMin, ref double xMax, ref double yMin, ref double yMax);
        void ClearPoints(string curveName);
        void ClearCurveStartingWith(string curveName);
        void GetGraphShift(double AspectRatio, ref double xShift, ref double yShift);
        int NumberOfSeriesPoints(string curveName);
        /// <summary>
        /// Two overloads: one takes an integer grid and a smoothing window, the other two PointList
        /// values.
        /// </summary>
        void SetDensityOfPoints(int[,] SetDensityOfPoints, int smoothingWindow);
        void SetDensityOfPoints(PointList DensityGraphPointsOfX, PointList DensityGraphPointsOfY);
        void RefreshGraphWithoutAxisChange();
        void ApplyAutoScale(int _YAxisIndex = 0, bool IsPositive = false);
        void SetCurveColor(string name, Color color);

        void ResetMarkersColor(string selectedMarker = null);
        void SetAxesSteps();
        void SetYAxesScale(double yMin, double yMax);
        void SetScaleToDefault();
        void GetYValueScale(ref double minY, ref double maxY);
        void ChangeOverviewVisibility(bool isVisible);
        void SetXAxesScaleLimits(double xMin, double xMax);
        void ExportToFile(string filename, ExportType ExportType);
        /// <summary>
        /// Both AddYAxis overloads return an int, the same kind of index that CurveStyle.YAxisIndex
        /// and SetYAxesTitle take.
        /// </summary>
        int AddYAxis(string name, Color colors);
        void ClearYAxis();

        Bitmap GetImage();
        void AddPoint(int CurveIndex, double x, double y);
        int GetYAxisId(string name);
        void RemoveSelectedCurve(int CurveIndex);
        void SetYAxesTitle(int index, string title);
        void SetYAxesFormat(int index, string format);
        void RemoveCurve(string axisName, string curveName);
        void RemoveCurvesEndingwith(string name);
        void AddSeries(string name, double[] x, double[] y, bool Append, CurveStyle style);
        void ShowCurvesEndingwith(string name, bool status);
        void ClearGraph();
        /// <summary>
        /// AutoScaleInfo declares no fields, so every value passed here is identical.
        /// </summary>
        void UnzoomAll(AutoScaleInfo info);

        void RemoveYAxis(string axisName);
        void SetYAxisType(int axisID, AxisInfo type);
        int AddYAxis(AxisInfo info);

        void SetXAxisTitle(string title, string format = "g3");


        void Refresh(AutoScaleInfo info);
        /// <summary>
        /// Carries only an x value through MarkerDragEventHandler, unlike getMarkerValue, which
        /// passes x and y.
        /// </summary>
        event MarkerDragEventHandler OnMarkerDrag;

        void EnableGraphPointSelection();

        void EnableRolloverModifier(bool enable);

        void RemoveMarker();

        void SetXAxisScale(double min, double max, double majorStep);
        void SuspendGraphUpdate(bool suspend);
        void UpdateGraphFrameRate(double maxRate);

        void AddVerticalMarker(double xValue);
        /// <summary>
        /// Returns an int and writes one coordinate through ref.
        /// </summary>
        int GetMarkerValue(ref double mx1);
    }

    public delegate void MarkerDragEventHandler(double xValue);

}
