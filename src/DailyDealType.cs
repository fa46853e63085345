/// <summary>
/// Daily deal offers, each naming what is bought and the currency it costs.
/// </summary>
public enum DailyDealType
{
  None,
  DollarsForPopcorn,
  MovieMagicForPopcorn,
  UniqueDecorationForPopcorn,
  RareDecorationForPopcorn,
  PrCardForDollars
}
