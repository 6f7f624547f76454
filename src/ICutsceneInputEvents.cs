/*
 * Exposes a cutscene's input event holders as an enumerable sequence.
 */
using System.Collections.Generic;

public interface ICutsceneInputEvents
{
    IEnumerable<CutsceneInputEventHolder> InputEventHolders { get; }
}
