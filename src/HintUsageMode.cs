/*
 * What answering a hint request yields: free, consume, or fall through.
 */
using UnityEngine;

public enum HintUsageMode
{
	FREE,
	CONSUME,
	FALLTHROUGH,
}
