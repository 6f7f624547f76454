/// <summary>
/// Unity layer indices for Ground (8), Player (10) and editor images (20). PhysicsLayerBitMask
/// shifts each index into a single-bit mask, for example Ground gives 1 &lt;&lt; 8 = 256.
/// </summary>
public struct PhysicsLayer
{
	#region PhysicsLayer

	public const int Ground	= 8;
	public const int Player	= 10;
	public const int EditorImages = 20;

	#endregion
}

public struct PhysicsLayerBitMask
{
	#region PhysicsLayerBitMask

	public const int Ground = 1 << PhysicsLayer.Ground;
	public const int EditorImages = 1 << PhysicsLayer.EditorImages;
	public const int Player = 1 << PhysicsLayer.Player;

	#endregion
}
