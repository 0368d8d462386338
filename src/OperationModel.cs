/// <summary>
/// Names the two control modes, Relatively and Follow, which _Main alternates between.
/// </summary>
public enum OperationModel {
    Relatively,
    Follow,
}
