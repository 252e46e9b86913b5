using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The graph of the game's challenges behind hints, the map's completed locations and the Area
/// Complete badge. Initialize reads it from a TextAsset (ChallengeGraph.txt), one challenge a
/// line, five fields split by '|':
///     name | location | vars | prerequisites | hint
/// vars (the bool state variables that complete it) and prerequisites (names of other
/// challenges) are lists split by spaces; an empty location is null. The first challenge is the
/// Root; any other challenge that names no prerequisites has the Root as its prerequisite.
/// Blank lines and lines starting with # are skipped. Challenges keep the file's order, which
/// decides which one is hinted first.
/// </summary>
public static class ChallengeGraph
{
	private static List<ChallengeNode> s_nodes = new List<ChallengeNode>();
	
	public static ChallengeNode Root { get; private set; }
	
	public static void Initialize(TextAsset graph)
	{
		s_nodes = new List<ChallengeNode>();
		Root = null;
		if (graph == null)
		{
			Debug.LogError("No challenge graph file given; the challenge graph is empty.");
			return;
		}
		
		Dictionary<string, ChallengeNode> byName = new Dictionary<string, ChallengeNode>();
		List<string[]> prerequisites = new List<string[]>();
		foreach (string line in graph.text.Split('\n'))
		{
			string trimmed = line.Trim();
			if (trimmed == string.Empty || trimmed.StartsWith("#"))
				continue;
			
			string[] fields = trimmed.Split(new char[] { '|' }, 5);
			if (fields.Length < 5 || fields[0].Trim() == string.Empty || byName.ContainsKey(fields[0].Trim()))
			{
				Debug.LogError("Bad challenge line: " + trimmed);
				continue;
			}
			
			string location = fields[1].Trim();
			ChallengeNode node = new ChallengeNode(fields[0].Trim(), location == string.Empty ? null : location,
				new List<string>(Words(fields[2])), fields[4].Trim());
			byName[node.Name] = node;
			s_nodes.Add(node);
			prerequisites.Add(Words(fields[3]));
		}
		
		if (s_nodes.Count == 0)
		{
			Debug.LogError("The challenge graph file has no challenges.");
			return;
		}
		Root = s_nodes[0];
		
		for (int i = 1; i < s_nodes.Count; i++)
		{
			ChallengeNode node = s_nodes[i];
			foreach (string name in prerequisites[i])
			{
				if (byName.ContainsKey(name))
					Link(byName[name], node);
				else
					Debug.LogError("Challenge " + node.Name + " names an unknown prerequisite " + name);
			}
			if (node.Prerequisites.Count == 0)
				Link(Root, node);
		}
	}
	
	/// <summary>
	/// The challenge to hint at when the player is at location: an open challenge there whose
	/// prerequisites are complete, else the first such challenge anywhere; null when all are
	/// complete.
	/// </summary>
	public static ChallengeNode GetChallenge(string location)
	{
		ChallengeNode node = GetChallengeForLocation(location, true);
		if (node == null)
			node = s_nodes.Find(delegate(ChallengeNode n) { return !n.Complete && n.PrerequisitesComplete(); });
		return node;
	}
	
	/// <summary>
	/// The first incomplete challenge at location; with onlyReady, only one whose prerequisites
	/// are complete. Null when there is none.
	/// </summary>
	public static ChallengeNode GetChallengeForLocation(string location, bool onlyReady)
	{
		return s_nodes.Find(delegate(ChallengeNode n) {
			return n.Location == location && !n.Complete && (!onlyReady || n.PrerequisitesComplete());
		});
	}
	
	public static List<ChallengeNode> GetAllChallengesForLocation(string location)
	{
		return s_nodes.FindAll(delegate(ChallengeNode n) { return n.Location == location; });
	}
	
	private static void Link(ChallengeNode prerequisite, ChallengeNode node)
	{
		node.Prerequisites.Add(prerequisite);
		prerequisite.Children.Add(node);
	}
	
	private static string[] Words(string text)
	{
		return text.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
	}
}
