/// <summary>
/// Act numbers of PetWorkUI's requests (the homeland block of NetAct).
/// </summary>
public class Client_Act
{
    /// <summary>
    /// The homeland acts run from 1204 upward. Training (1209–1212) and work (1213–1216) each have
    /// go, obtain-awards, interrupt and awake acts. Explore (1217–1219) has go, get-award and
    /// interrupt only.
    /// </summary>
    public const short Act_PetHome_UpScienceLv = 1204;
    public const short Act_PetHome_PetGoToTrain = 1209;
    public const short Act_PetHome_ObtainPetTrainAwards = 1210;
    public const short Act_PetHome_InterruptPetTrain = 1211;
    public const short Act_PetHome_AwakePetToTarin = 1212;
    public const short Act_PetHome_PetGoToWork = 1213;
    public const short Act_PetHome_ObtainPetWorkAwards = 1214;
    public const short Act_PetHome_InterruptPetWork = 1215;
    public const short Act_PetHome_AwakePetToWork = 1216;
    public const short Act_PetHome_PetGoToExplore = 1217;
    public const short Act_PetHome_PetGetExploreAward = 1218;
    public const short Act_PetHome_InterruptPetExplore = 1219;
}
