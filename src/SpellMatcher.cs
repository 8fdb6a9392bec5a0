// Gesture result of SpellDrawPanel: the matched gesture name (null when none) and its rating.
public delegate void SpellMatcher(string present, float rating);
