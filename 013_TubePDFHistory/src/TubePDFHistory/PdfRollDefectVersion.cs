/*
 * Declares three roll defect version values: active, inactive and copy.
 */
namespace TubePDFHistory
{
    public enum PdfRollDefectVersion { rdvActive, rdvInactive, rdvCopy }
}
