using UnityEngine;

/// <summary>
/// Scrolls the renderer's texture by m_bgScrollRate UV units per second.
/// </summary>
public class UVScroller : MonoBehaviour
{
	public Vector2 m_bgScrollRate;
	
	/// <summary>
	/// The current texture offset in UV units. It is not wrapped, so it counts whole turns.
	/// </summary>
	public Vector2 BgOffset {
		get { return renderer.material.mainTextureOffset; }
		set { renderer.material.mainTextureOffset = value; }
	}
	
	protected void Update()
	{
		BgOffset += m_bgScrollRate * Time.deltaTime;
	}
}
