using System.Linq;

namespace TubeWpfControls
{
  /// <summary>
  /// It handles all the defects to be drawn by the ROLLMAP.
  /// </summary>
  public class nqDefectsProvider
  {
    //-----------------------------------------------------------------------------------------

    //------------------------------------------------------------------------------------------

    #region Properties

    protected static nqDefectsProviderData mInstance;


    /// <summary>
    /// The singleton of the Provider.
    /// </summary>
    public static nqDefectsProviderData Instance
    {
      // The lazy creation has no lock, so two threads calling it together can each create an
      // instance.
      get
      {
        if (mInstance == null)
        {
          mInstance = new nqDefectsProviderData();
          return mInstance;
        }
        return mInstance;
      }
    }

    /// <summary>
    /// Replaces the singleton through reflection on the field name; renaming mInstance makes
    /// FirstOrDefault return null and the SetValue call throw NullReferenceException. A null value
    /// makes the next Instance read create a fresh object.
    /// </summary>
    public static void SetInstance(nqDefectsProviderData value)
    {
      // Esta instrução possibilita a mudança de valor do singleton, assim substituindo o antigo por um novo
      (typeof(nqDefectsProvider)
        .GetMember("mInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
        .FirstOrDefault() as System.Reflection.FieldInfo)
        .SetValue(null, value);
    }

    #endregion Properties

    //------------------------------------------------------------------------------------------
  }

  //--------------------------------------------------------------------------------------------

  #region Event Arguments

  /// <summary>
  /// Class to define the Area Selection information.
  /// </summary>
  public class SelectionEventArgs
  {

    #region Public Internal Members

    /// <summary>
    /// Values are set once in the constructor and exposed read-only.
    /// </summary>
    private double mX, mY, mWidth, mHeight;
    private double mAreaWidth, mAreaHeight;
    private bool mInverseZoom;

    /// <summary>
    /// Coordinate X of the rectangle representing the selection.
    /// </summary>
    public double X { get { return mX; } }

    /// <summary>
    /// Coordinate Y of the rectangle representing the selection.
    /// </summary>
    public double Y { get { return mY; } }

    /// <summary>
    /// Coordinate WIDTH of the rectangle representing the selection.
    /// </summary>
    public double Width { get { return mWidth; } }

    /// <summary>
    /// Coordinate HEIGHT of the rectangle representing the selection.
    /// </summary>
    public double Height { get { return mHeight; } }

    /// <summary>
    /// Horizontal Measure of the area where the rolling process is occurring.
    /// </summary>
    public double AreaWidth { get { return mAreaWidth; } }

    /// <summary>
    /// Vertical Measure of the area where the rolling process is occurring.
    /// </summary>
    public double AreaHeight { get { return mAreaHeight; } }

    /// <summary>
    /// Indicates if the image is displayed in inverse or normal zoom.
    /// </summary>
    public bool InverseZoom { get { return mInverseZoom; } }

    #endregion
    #region Constructors

    /// <summary>
    /// Final constructor of this class.
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="areaWidth"></param>
    /// <param name="areaHeight"></param>
    /// <param name="inverseZoom"></param>
    public SelectionEventArgs(double x, double y, double width, double height, double areaWidth, double areaHeight, bool inverseZoom)
    {
      mX = x;
      mY = y;
      mWidth = width;
      mHeight = height;
      mAreaWidth = areaWidth;
      mAreaHeight = areaHeight;
      mInverseZoom = inverseZoom;
    }

    #endregion

  }

  #endregion
}
