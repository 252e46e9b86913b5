/*
 * Shows the area-complete badge for the current node. Start checks without animation, so an area
 * that is already complete shows the badge at once. Update polls each frame until every challenge
 * for the node is complete, then plays the animation. A node with no challenges hides the badge
 * and stops polling.
 */
using UnityEngine;
using System.Collections.Generic;

public class NodeComplete : MonoBehaviour {
	
	protected List<ChallengeNode> m_challenges;
	protected bool m_done = false;
	
	protected void Start() {
		m_challenges = ChallengeGraph.GetAllChallengesForLocation(Node.CurrentNode.NodeName);
		CheckStatus(false);
	}
	
	protected void Update() {
		if(!m_done) {
			CheckStatus(true);
		}
	}
	
	protected void CheckStatus(bool animate) {
		if(m_challenges.Count == 0) {
			NodeCompleteBadge.Hide();
			m_done = true;
		} else if (m_challenges.TrueForAll((ChallengeNode cn) => {return cn.Complete;})) {
			if(animate) {
				NodeCompleteBadge.Animate();
			} else {
				NodeCompleteBadge.Show();
			}
			m_done = true;
		} else {
			NodeCompleteBadge.Hide();
		}
	}
}
