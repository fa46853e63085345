/*
 * Works out the least budget needed to hire a film's actors, cameraman and director, with no
 * scripter counted. Each crew member gets a price level: their skill in the film's genre if they
 * have one, otherwise half their best skill by integer division, otherwise 1. That level picks a
 * row of GlobalVars.Instance.revenueBalanceParams, and the row's price for that role is added to
 * the total.
 */
using System.Collections.Generic;
using UnityEngine;

    public static class  Formulas
    {


        /// <summary>
        /// An empty actors list adds nothing, so the result is then just the cameraman and director
        /// prices.
        /// </summary>
        public static int GetFilmBudgetToTakeWithoutScripter(List<FilmStaff> actors, FilmStaff director, FilmStaff cameraman, FilmGenres genre)
        {
            var priceLevel = 0;
            var minBudget = 0;
            foreach (var actor in actors)
            {
                priceLevel = 0;
                if (actor.mainSkill.Exists(t => t.genre == genre))
                {
                    // Find returns the first entry for the genre, so a duplicate genre entry is
                    // ignored.
                    priceLevel = actor.mainSkill.Find(t => t.genre == genre).skill;
                }


                // Fallback when the genre is missing or rated 0, e.g. skills of 5 and 3 with
                // neither in the genre give 5/2 = 2.
                if (priceLevel == 0)
                {
                    for (int i = 0; i < actor.mainSkill.Count; i++)
                    {
                        if (priceLevel < actor.mainSkill[i].skill/2)
                        {
                            priceLevel = actor.mainSkill[i].skill/2;
                        }
                    }
                }
                // Skills below 2, or no skills at all, halve to 0 and end up here as the cheapest
                // level 1.
                if (priceLevel == 0)
                {
                    priceLevel = 1;
                }

                // Level n reads row n-1, so level 1 is the first row.
                minBudget = minBudget + GlobalVars.Instance.revenueBalanceParams[priceLevel - 1].ActorPrice;
            
            }

            {
                priceLevel = 0;
                // Same level rule as for actors, priced with CameraPrice.
                if (cameraman.mainSkill.Exists(t => t.genre == genre))
                {
                    priceLevel = cameraman.mainSkill.Find(t => t.genre == genre).skill;
                }

                if (priceLevel == 0)
                {
                    for (int i = 0; i < cameraman.mainSkill.Count; i++)
                    {
                        if (priceLevel < cameraman.mainSkill[i].skill/2)
                        {
                            priceLevel = cameraman.mainSkill[i].skill/2;
                        }
                    }
                    if (priceLevel == 0)
                    {
                        priceLevel = 1;
                    }
                }
                minBudget = minBudget + GlobalVars.Instance.revenueBalanceParams[priceLevel - 1].CameraPrice;

                priceLevel = 0;
                // Same level rule again, priced with DirectorPrice.
                if (director.mainSkill.Exists(t => t.genre == genre))
                {
                    priceLevel = director.mainSkill.Find(t => t.genre == genre).skill;
                }
                if (priceLevel == 0)
                {
                    for (int i = 0; i < director.mainSkill.Count; i++)
                    {
                        if (priceLevel < director.mainSkill[i].skill/2)
                        {
                            priceLevel = director.mainSkill[i].skill/2;
                        }
                    }
                    if (priceLevel == 0)
                    {
                        priceLevel = 1;
                    }
                }
                minBudget = minBudget + GlobalVars.Instance.revenueBalanceParams[priceLevel - 1].DirectorPrice;

                return minBudget;
                
            }

            
        }
    }
