// The social parts that the scene and its prefabs hold: the other networks' connectors beside the
// Facebook one (each turns itself on when the settings pick its network), the default avatar, the guild
// windows' logos and the labels their text fields show, the chat service's link, the rows the social
// windows list, and the mailbox's news and gift rows, each with its own buttons and reward slots.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        static void SetUpSocialPrefabs(GlobalVars vars)
        {
            GameObject scene = vars.transform.parent.gameObject;
            Child(scene, "MailRuCommunicatorManager").AddComponent<MailRuCommunicatorManager>();
            Child(scene, "VKCommunicatorManager").AddComponent<VKCommunicatorManager>();
            Child(scene, "AndroidCommunicatorManager").AddComponent<AndroidCommunicatorManager>();
            // The avatar shown for a player without a network picture.
            vars.DefaultUserTexture2D = new Texture2D(50, 50) { name = "defaultUserTexture" };

            PopUpGuilds guilds = vars.popUpGuilds;
            guilds.GuildsTopButton = Child(guilds.gameObject, "Guilds tab").GetComponent<TapOnElement>();
            guilds.GuildsShowMyGuildButton = Child(guilds.gameObject, "My guild tab").GetComponent<TapOnElement>();
            guilds.GuildsCreateNewGuildButton = Child(guilds.gameObject, "Create guild tab").GetComponent<TapOnElement>();
            guilds.FriendsButton = Child(guilds.gameObject, "Friends tab").GetComponent<TapOnElement>();
            CreateNewGuildComponent create = guilds.CreateNewGuildComponent;
            UpdateGuildComponent update = guilds.UpdateGuildComponent;
            SocialLogos(create.GuildImagesList, create.gameObject);
            SocialLogos(update.GuildImagesList, update.gameObject);
            SocialLogos(guilds.InfoAboutGuildComponent.GuildImagesList, guilds.InfoAboutGuildComponent.gameObject);
            guilds.FindGuildComponent.FindTextInput.inputLabel = guilds.FindGuildComponent.FindText;
            create.GuildNameTextInput.inputLabel = create.GuildNameText;
            create.GuildDescriptionTextInput.inputLabel = create.GuildDescriptionText;
            update.GuildDescriptionTextInput.inputLabel = update.GuildDescriptionText;
            // The windows' message boxes start hidden.
            create.GuildExists.SetActive(false);
            update.AcceptDeleteGuildMenu.SetActive(false);
            guilds.FindGuildComponent.GuildPlanePrefab = SocialPrefab<GuildPlane>("Guild row").gameObject;
            guilds.InfoAboutGuildComponent.GuildMembersPlanePrefab = SocialPrefab<GuildMemberPlane>("Guild member row").gameObject;
            guilds.InfoAboutGuildComponent.GuildDividerPrefab = SocialPrefab<GuildDividerPlane>("Guild divider row").gameObject;
            guilds.FriendsComponent.FriendPrefab = SocialPrefab<FriendInfoComponent>("Friend row").gameObject;

            // The chat service's link, and the chat window's rows and tabs.
            Child(scene, "ChatManager").AddComponent<ChatManager>();
            PopUpChat chat = vars.popUpChat;
            chat.ChatPlanePrefab = SocialPrefab<ChatPlane>("Chat row").gameObject;
            chat.GlobalChatToggleButton = Child(chat.gameObject, "Global chat tab").GetComponent<ToggleButton>();
            chat.GuildChatToggleButton = Child(chat.gameObject, "Guild chat tab").GetComponent<ToggleButton>();
            chat.MutePlayerMenu.SetActive(false);
            chat.UnmutePlayerMenu.SetActive(false);

            // The mailbox button keeps the mailbox's news and gifts fresh; the mailbox's tabs and rows.
            vars.menuController.buttonMailBox.AddComponent<MailBoxButtonInfoController>();
            PopUpMailBox mailBox = vars.popUpMailBox;
            mailBox.NewsButton = Child(mailBox.gameObject, "News tab").GetComponent<TapOnElement>();
            mailBox.InboxButton = Child(mailBox.gameObject, "Inbox tab").GetComponent<TapOnElement>();
            mailBox.NewsPanel.NewsItemPrefub = SocialPrefab<NewsItem>("News row");
            InboxItem gift = SocialPrefab<InboxItem>("Gift row");
            gift.DecorationRewardPrefub = SocialPrefab<DecorationReward>("Decoration reward");
            gift.StaffRewardPrefub = SocialPrefab<StaffReward>("Staff reward");
            gift.MarketingRewardPrefub = SocialPrefab<MarketingReward>("Card reward");
            gift.ResourceRewardPrefub = SocialPrefab<ResourceReward>("Resource reward");
            mailBox.InboxPanel.InboxItemPrefub = gift;
        }

        // A row prefab: a real object (asked for a component it lacks, it has none) holding its own parts.
        private static T SocialPrefab<T>(string name) where T : Component
        {
            var prefab = new GameObject(name);
            prefab.SetActive(false);
            T row = prefab.AddComponent<T>();
            ReleaseOwnParts(row);
            return row;
        }

        // A guild's logos, "guild_icn1" to "guild_icn6".
        private static void SocialLogos(List<GameObject> logos, GameObject window)
        {
            for (int i = logos.Count; i < 6; i++)
            {
                logos.Add(Child(window, "guild_icn" + (i + 1)));
            }
        }
    }
}
