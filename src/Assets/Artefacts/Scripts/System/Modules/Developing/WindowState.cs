/// <summary>
/// Four states a window can be in, in the order closed, opening, opened, closing.
/// </summary>
public enum WindowState { closed, opening, opened, closing }
