using UnityEngine;

/// <summary>
/// Custom mesh particle emitter. Emits particles over duration, conforming to a mesh
/// </summary>
[RequireComponent(typeof(ParticleEmitter))]
public class CustomMeshParticleEmitter : MonoBehaviour {
	public bool m_emit = true;
	public MeshFilter m_meshLink;
	public MeshCollider m_colliderLink;

	protected Mesh m_mesh;
	protected float m_totalArea;
	protected float[] m_cumulativeArea;
	protected ParticleEmitter m_emitter;
	protected float m_particlesToEmit;

	void Start () 
	{
		m_emitter = GetComponent<ParticleEmitter>();

		// Get our mesh from the link specified in the inspector
		if(m_meshLink != null)
			m_mesh = m_meshLink.mesh;
		else if(m_colliderLink != null)
			m_mesh = m_colliderLink.sharedMesh;

		if(m_mesh == null)
		{
			Debug.LogWarning("Null mesh!", gameObject);
			return;
		}

		// create cumulative area array
		//   - this lets us quickly select a triangle weighted by its area
		m_cumulativeArea = new float[m_mesh.triangles.Length / 3];

		for(int i = 0; i < m_mesh.triangles.Length; i += 3)
		{
			Vector3 a = m_mesh.vertices[m_mesh.triangles[i]];
			Vector3 b = m_mesh.vertices[m_mesh.triangles[i + 1]];
			Vector3 c =	m_mesh.vertices[m_mesh.triangles[i + 2]];

			float area = Mathfx.TriangleArea(a, b, c);

			m_totalArea += area;
			m_cumulativeArea[i / 3] = m_totalArea; // ASSUMING MONOTONIC....
		}
	}
	
	void Update () 
	{
		if(!m_emit || m_mesh == null)
			return;

		// Calculate particles to emit
		m_particlesToEmit += Time.deltaTime * Random.Range(m_emitter.minEmission, m_emitter.maxEmission);
		// The fraction carries over: an accumulated 2.7 emits 2 particles and keeps 0.7 for the
		// next frame.
		int toEmit = Mathf.FloorToInt(m_particlesToEmit);
		m_particlesToEmit -= toEmit;

		// Emit the particles
		m_emitter.Emit(toEmit);

		// Get our particles
		Particle[] particles = m_emitter.particles;

		// Give them positions
		for(int i = particles.Length - toEmit; i < particles.Length; i++)
		{
			// Only the last toEmit entries, taken as the ones just emitted, are repositioned.
			int index = RandomTriangleIndex();
			particles[i].position = Randomx.PointInTriangle(m_mesh.vertices[m_mesh.triangles[index * 3]],
															m_mesh.vertices[m_mesh.triangles[index * 3 + 1]],
															m_mesh.vertices[m_mesh.triangles[index * 3 + 2]]);

			// Sampled points are in mesh space; this converts them to world space.
			particles[i].position = transform.TransformPoint(particles[i].position);
		}

		// Re-assign the particles
		m_emitter.particles = particles;
	}

	/// <summary>
	/// Returns the first index whose cumulative area is at least the selection; with 2, 3, 6 a
	/// selection of 2.5 gives index 1.
	/// </summary>
	int RandomTriangleIndex()
	{
		// Random.Range on floats includes both ends.
		float selection = Random.Range(0.0f, m_totalArea);

		// binary search!
		int minIndex = 0;
		int maxIndex = m_cumulativeArea.Length;
		int midPoint = (((maxIndex - minIndex) / 2) + minIndex);
		while(true)
		{
			if(m_cumulativeArea[midPoint] >= selection)
			{
				if(midPoint == 0 || m_cumulativeArea[midPoint - 1] < selection)
					return midPoint;
				else
				{
					maxIndex = midPoint;
					midPoint = (((maxIndex - minIndex) / 2) + minIndex);
				}
			}
			else
			{
				minIndex = midPoint;
				midPoint = (((maxIndex - minIndex) / 2) + minIndex);
			}
		}
	}
}
