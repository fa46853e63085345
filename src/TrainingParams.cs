using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Academy training of a character level: academy level needed, and xp, cost and time of normal and
/// premium training.
/// </summary>
public class TrainingParams
{
    public ObscuredInt CharLvl;
    public ObscuredInt AcademyLvlReq;
    public ObscuredInt NormalTrainingXp;
    public ObscuredInt NormalTrainingCost;
    public ObscuredInt NormalTrainingTime;
    public ObscuredInt PremiumtrainingXp;
    public ObscuredInt PremiumTrainingCost;
    public ObscuredInt PremiumTrainingTime;
}
