/// <summary>
/// Object editable through named text boxes, with start and stop notifications.
/// </summary>
public interface Inspectable
{
    string[] TextBoxNames { get; }
    string[] TextBoxValues { set; get; }

    void InspectingStarted();
    void InspectingStopped();
}
