/*
 * Generic stored scenario variant with no members beyond StoredBase.
 */
using UnityEngine;

using Cutscene.Actor;
using Cutscene.Component;
using Cutscene.Settings.Stored;

namespace Cutscene.Scenario.Stored
{
	public class Partial<TID> : StoredBase
	{
	}
}
