/// <summary>
/// Value type pairing an integer combo value with two trap flags.
/// </summary>
public struct ComboData
{
    public int comboValue;
	public bool isTrap;
	public bool isRotateTrap;
}
