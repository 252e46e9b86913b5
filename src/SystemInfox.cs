/*
 * Reports whether the graphics device version string contains Direct3D.
 */
using UnityEngine;

public class SystemInfox {
	
	protected static bool m_isD3D;
	protected static bool m_checkedD3D;

	static public bool IsD3D
	{
		get
		{
			if(!m_checkedD3D)
			{
				m_isD3D = SystemInfo.graphicsDeviceVersion.IndexOf("Direct3D") >= 0;
			}
			
			return m_isD3D;
		}
	}
}
