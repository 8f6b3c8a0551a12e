/// <summary>
/// Where a crew member is: free (Standby), seated on a ship or a mine (OnBoard), in training, or
/// waiting for the training result to be confirmed.
/// </summary>
public enum CrewState
{
    Standby,
    OnBoard,
    Training,
    TrainingComplete,
}
