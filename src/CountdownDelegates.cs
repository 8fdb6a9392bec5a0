// Callbacks of CountdownLabel.
public delegate void CountdownDoneDelegate();
public delegate void CountdownTickDelegate(int leftSeconds);
