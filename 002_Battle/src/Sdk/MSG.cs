namespace Sdk
{
/// <summary>
/// Act numbers of the card draw screen (ObtainPetCardUI).
/// </summary>
public enum MSG : short
{
	// Draw pet or pet equipment cards.
	CM_EXCHANGECARD_OB = NetAct.ACT_PET_EXTRACTCARD,
	// The cards drawn before: the one pet act number that NetAct leaves free.
	CM_GET_EXCHANGECARD = 1021,
}
}
