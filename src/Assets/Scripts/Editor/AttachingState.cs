/// <summary>
/// The editor's attaching states: undefined, or an attach or detach attempt.
/// </summary>
public enum AttachingState { undefined, TryToAttach, TryToDeattach }
