/// <summary>
/// Eleven kinds of hint, named in a fixed order.
/// </summary>
[System.Serializable]
public enum HintType {
    Hourglass, Crater1, Crater2, Gravity1, Gravity2, Gravity3, Gravity4, Plant1, Meteor, Tiger, PathSplit
}
