// Answer of a one-button message box: ok is true for its button, false when closed.
public delegate void MessageBoxCallback(bool ok);

// Answer of a two-button message box: button is 1 or 2 for the tapped button, 0 when closed.
public delegate void MessageBoxCallback2(int button);
