/*
 * Lets an object report its hint mode and answer hint requests.
 */
using UnityEngine;

public interface IHintUser
{
	HintMode GetHintMode ();
	HintUsageMode OnHintRequest ();
}
