/*
 * Generic stored scenario variant with no members of its own beyond StoredBase.
 */
using System;
using UnityEngine;

using Cutscene.Actor;
using Cutscene.Component;
using Cutscene.Settings;
using Cutscene.Settings.Assets.Wrappers;

namespace Cutscene.Scenario.Stored
{
	public class Single<TID> : StoredBase
	{
	}
}
