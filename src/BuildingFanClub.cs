/*
 * Keeps a fan club building's upgrade level, from 1 to 3, and reads its upgrade price and movie
 * magic revenue from the global balance table row whose UpgradeLevel matches. An upgrade checks
 * the cap and the player's money, charges the next level's price, then raises the level. Start
 * finds an up-arrow child, and Update then shows it each frame while the global map fan level is
 * above this building's level. A saved level is restored through SetLevelAfterLoad.
 */
using System;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class BuildingFanClub : MonoBehaviour
{   
    public event Action OnDestroyEvent = () => { };
    public tk2dSprite ArrowSprite;

    private ObscuredInt _fanClubLevel = 1;
    private ObscuredFloat _secondsToMine;
    private ObscuredFloat _movieMagicCount;
    private tk2dAnimatedSprite _iconGetMovieMagic;

    /// <summary>
    /// Gives the price of the level to be bought: at level 1 it reads the row with UpgradeLevel 2.
    /// At level 3 it returns 0 instead of seeking a level 4 row, since First throws when no row
    /// matches.
    /// </summary>
    private int CurrentUpgradeCost
    {
        get
        {
            if (_fanClubLevel == 3)
                return 0;
            
            return GlobalVars.Instance.mapUpgradesBalanceParams.First(t => t.UpgradeLevel == (_fanClubLevel + 1)).FanClubPrice;
        }
    }

    public bool IsMaxUpgradeFanClub()
    {
        return _fanClubLevel == 3;
    }

    public int FanClubLevel
    {
        get { return _fanClubLevel; }
    }

    public int UpgradeCost
    {
        get { return CurrentUpgradeCost; }
    }

    public float MovieMagicBoost
    {
        get
        {
            return GlobalVars.Instance.mapUpgradesBalanceParams.First(t => t.UpgradeLevel == _fanClubLevel).FanClubRevenue;
        }
    }

    /// <summary>
    /// Below the cap this reads the next level's row. At level 3 it falls back to the current
    /// boost, so callers always get a value.
    /// </summary>
    public float NextLevelMovieMagicBoost
    {
        get
        {
            if (_fanClubLevel < 3)
            {
                return GlobalVars.Instance.mapUpgradesBalanceParams.First(t => t.UpgradeLevel == (_fanClubLevel + 1)).FanClubRevenue;
            }

            return MovieMagicBoost;
        }
    }

    public void OnDestroy()
    {
        OnDestroyEvent();
        ArrowSprite.gameObject.SetActive(false);
    }

    public void Start()
    {
        FindArrow();
    }

    private void FindArrow()
    {
        // Needs the child path Town With Office/upArrow. If either name is missing, FindChild
        // returns null and this line throws.
        ArrowSprite = transform.FindChild("Town With Office").FindChild("upArrow").GetComponent<tk2dSprite>();
        ArrowSprite.gameObject.SetActive(false);
    }

    public void Update()
    {
        CheckArrowState();
    }
    
    private void CheckArrowState()
    {
        // For example, a map fan level of 2 and an own level of 1 show the arrow; equal levels
        // hide it.
        ArrowSprite.gameObject.SetActive(GlobalVars.Instance.MapFanLvl > FanClubLevel);
    }

    public void SetParams(tk2dAnimatedSprite iconGetMovieMagic, MeshRenderer iconMovieMagicBubble, tk2dTextMesh moneyMesh)
    {
        _iconGetMovieMagic = iconGetMovieMagic;
    }

    public bool CanUpgradeFanClub(GameObject targetToTap)
    {
        return !IsMaxUpgradeFanClub() && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(CurrentUpgradeCost, targetToTap);
    }

    /// <summary>
    /// The cost is read before the level rises, so going from level 1 to 2 charges the level 2
    /// price.
    /// </summary>
    public void UpgradeFanClub(GameObject targetToTap)
    {
        if (CanUpgradeFanClub(targetToTap))
        {
            Utils.ChangeMoney(-CurrentUpgradeCost);

            _fanClubLevel += 1;
        }
    }

    public void DestroyFanClub()
    {
        Destroy(this);
    }

    public void OnNewFilm(int movieMagicCount)
    {
        
    }

    public bool CanTakeMoney()
    {
        return false;
    }

    public void TakeMoney()
    {
        return;
    }

    private IEnumerator ShowCoins()
    {
        while (true)
        {
            if (!_iconGetMovieMagic.Playing)
            {
                _iconGetMovieMagic.Stop();
                _iconGetMovieMagic.gameObject.SetActive(false);

                yield break;
            }

            yield return new WaitForSeconds(Time.deltaTime);
            yield return 0;
        }
    }

    public void SetLevelAfterLoad(int level)
    {
		_fanClubLevel = level;
    }
}
