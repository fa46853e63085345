/// <summary>
/// Social network kinds, player info modes and guild membership roles.
/// </summary>
public enum SocNetType { None, Vk, Odnoklassniki, Facebook, MailRu, Kongregate, Android }
public enum SocNetUsersInfoMode { Friends, Chart, WeeklyWinner, GuildMembers }
public enum MemberInGuildState { Creator, Member, Default }
