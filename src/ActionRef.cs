// Handlers get their arguments by ref, so a subscriber can change them for the caller.
public delegate void ActionRef<T1, T2>(ref T1 arg1, ref T2 arg2);
public delegate void ActionRef<T1, T2, T3>(ref T1 arg1, ref T2 arg2, ref T3 arg3);
