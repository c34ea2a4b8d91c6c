namespace JalbeNix.CameraLogic.CameraControl
{
	/// <summary>
	/// Limits used to clamp the colour saturation matrix value before it is stored and applied.
	/// </summary>
	internal static class Constants
	{
		#region Color saturation
		/// <summary>
		/// The minimum allowed value for the color saturation by matrix calculation.
		/// </summary>
		public const double MinimumColorSaturationByMatrixValue = 0.0;

		/// <summary>
		/// The maximum allowed value for the color saturation by matrix calculation.
		/// </summary>
		public const double MaximumColorSaturationByMatrixValue = 4.0; 
		#endregion
	}
}
