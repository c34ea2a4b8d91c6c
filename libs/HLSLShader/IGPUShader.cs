namespace HLSLShader
{
    /// <summary>
    /// A window that draws its images through the pixel shader effects of this library.
    /// </summary>
    public interface IGPUShader
    {
    }
}
