/// <summary>
/// Input modes for an expression: none, text or barcode.
/// </summary>
public enum QLinkExpressionInputMode
{
    None,
    Text,
    Barcode
}
