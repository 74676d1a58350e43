/*
 * Builds an in-memory table of interface text in a single language, chosen from the device's
 * language setting. Keys are short identifiers or English phrases. The static constructor runs
 * LoadLocales once, before the class is first used, and callers then read text through the public
 * Locales dictionary. There are two branches: Russian when the system language is Russian, and
 * English for every other language. Values carry the NGUI label markup used by the interface, such
 * as [b]...[/b] for bold and [ff6600]...[-] for a coloured span, plus Environment.NewLine for line
 * breaks.
 */
using System.Collections.Generic;
using UnityEngine;


public static class Localize 
{
	/// <summary>
	/// Only LoadLocales assigns this field, and it creates a new dictionary on every call, so a
	/// reference kept from an earlier call still points at the old table. The default string
	/// comparer is ordinal and case sensitive, so "Training" and "training" are separate keys, as
	/// are "Insufficient funds" and "insufficient funds".
	/// </summary>
	public static Dictionary<string,string> Locales ;
	
	/// <summary>
	/// Static field initializers run before the static constructor body, so this value is already
	/// read from the device when LoadLocales first checks it. To rebuild the table in another
	/// language, assign a different SystemLanguage and call LoadLocales again; only Russian
	/// produces a different result.
	/// </summary>
	public static SystemLanguage SystemLanguage = Application.systemLanguage;
	
	/// <summary>
	/// C# runs this once, the first time any member of Localize is touched, so Locales is already
	/// filled when an outside caller first reads it.
	/// </summary>
	static Localize()
	{
		LoadLocales();
	}
	
	/// <summary>
	/// Rebuilds the whole table from scratch. Dictionary.Add throws ArgumentException on a repeated
	/// key, so every key must be unique within its branch. A duplicate makes a direct call throw.
	/// Inside the static constructor it surfaces as a TypeInitializationException on first use of
	/// the class.
	/// </summary>
	public static void LoadLocales()
	{
		Locales = new Dictionary<string,string> ();
		
		// Only the exact Russian enum value takes this branch. Every other SystemLanguage value
		// falls through to the English block.
		if(SystemLanguage == SystemLanguage.Russian)
		{
			// Startup and connection messages. These keys are CamelCase identifiers rather than
			// the displayed wording, so the key alone does not reveal the text shown.
			Locales.Add("StartGame","Начать игру");
			Locales.Add("Quit","Выход");
			Locales.Add("ReconnectToGameServer","Переподключение к игровому серверу.");
			Locales.Add("LoadingTheGamingProfile","Загрузка игрового профиля.");
			Locales.Add("YourVersionOfTheGameIsOutdatedTryToUpdateTheGame","Ваша версия игры устарела. Попробуйте обновить игру.");
			Locales.Add("GameProfileLoadedSuccessfullySearchForaGameServer","Поиск игрового сервера.");
			Locales.Add("ErrorLoadingGameProfileHavingProblemsConnectingToInternet","Проблемы подключения к Интернет.");
			// The [b] and [/b] tags make the enclosed name bold. The version number is fixed text,
			// not computed.
			Locales.Add("WelcomeToFrontlineBattlesOnline","Добро пожаловать в [b]Frontline Battles Online v 1.0[/b]");
			// Same reconnect message as ReconnectToGameServer, with a note in front that all
			// servers are busy.
			Locales.Add("ReconnectToGameServerCCU","Все игровые серверы заняты. Переподключение к игровому серверу.");
			
			// Captions and question for the confirmation dialog shown before quitting the game.
			Locales.Add("confirmation","подтверждение");
			Locales.Add("Cancel","Отмена");
			Locales.Add("Areyousureyouwanttoleavethegame","Вы точно хотите покинуть игру?");
			
			Locales.Add("briefing","Брифинг");
			Locales.Add("LeaveTheBattle","Покинуть бой");
			Locales.Add("Fight","В бой");
			Locales.Add("BackInTheFight","Вернуться в бой");
			
			// The dashes are part of the displayed value, not markup.
			Locales.Add("empty","-пусто-");
			Locales.Add("allies","союзники");
			Locales.Add("enemies","противники");
			
			// Three objective texts share a bold orange heading. [ff6600] starts a colour given as
			// RRGGBB hex, and [-] restores the previous colour. Environment.NewLine moves the body
			// to its own line; its characters depend on the platform (CRLF on Windows, LF
			// elsewhere).
			Locales.Add("situation","[b][ff6600]Задача[-][/b]" + System.Environment.NewLine + "Необходимо уничтожить артиллерию противника.");
			Locales.Add("situation2","[b][ff6600]Задача[-][/b]" + System.Environment.NewLine + "Необходимо уничтожить артиллерию и поддержку противника.");
			Locales.Add("situation3","[b][ff6600]Задача[-][/b]" + System.Environment.NewLine + "По одному очку снимается за каждую смерть игрока. Команда, потерявшая все очки считается проигравшей.");
			
			Locales.Add("RedTeam","Красная команда");
			Locales.Add("BlueTeam","Синяя команда");
			
            // Map and game-mode captions include their "Map:" or "Game mode:" prefix and colour
            // markup, so one lookup yields the whole caption. The keys ending in 2 further down
            // hold the bare names.
            Locales.Add("MapIsland","Карта: [ff6600]полигон[-]");
            Locales.Add("aul","Карта: [ff6600]аул[-]");
			
            Locales.Add("assault","Режим игры: [ff6600]встречный бой[-]");
		    Locales.Add("training","Режим игры: [ff6600]обучение[-]");
		
			// This key is a phrase, while the same caption is also stored under "SAT" further
			// down. Both must be kept in step if the wording changes.
			Locales.Add("satellite tracking station","Карта: [ff6600]Антенна[-]");
			
			
            
			
            
			Locales.Add("Areyousureyouwanttoleavethebattle","Вы точно хотите покинуть бой?");
            Locales.Add("ReturnOnTheBattlefield","Вернитесь на поле боя !");
			Locales.Add("ConnectionToTheGameServerIsBroken","Связь с игровым сервером разорвана." + System.Environment.NewLine + "Проверьте подключение к сети Интернет.");
            Locales.Add("continue","Продолжить");
			Locales.Add("YourTeamWasDefeated","Ваша команда потерпела поражение !");
			Locales.Add("CongratulationsYourTeamWon","Поздравляем:" + System.Environment.NewLine + "Ваша команда одержала победу");
			Locales.Add("RatethisGame","Оценить игру");
			
			// The value ends with a space, so text appended after it stays separated.
			Locales.Add("LastWin","Последняя победа: ");
			
			// The key is the English phrase itself. The value splits the warning over two lines
			// with Environment.NewLine.
			Locales.Add("check your fire: friendly fire","внимание:" + System.Environment.NewLine + "вы ведете огонь по своим !");
			Locales.Add("destroy","уничтожил");
			
			Locales.Add("Save","Сохранить");
			Locales.Add("The sensitivity of the accelerometer","Чувствительность акселерометра");
			Locales.Add("Select your preferred way to control the game","Выберете предпочитаемый способ управления в игре:" + System.Environment.NewLine + "[ff6600]наклон устройства[-] или [ff6600]экранные джойстики[-]");
			
			Locales.Add("Settings","Настройки");
			
			Locales.Add("joined","присоединился");
			Locales.Add("left the battle","покинул бой");
			Locales.Add("crashed","разбился");
			
			Locales.Add("Your combat unit destroyed by","Ваша боевая единица уничтожена");
			
			// These two entries map to their own key text in both branches, so a lookup returns
			// the key string unchanged.
			Locales.Add("AdditionNUR","AdditionNUR");
			Locales.Add("TempUnav","TempUnav");
			Locales.Add("military unit purchased","Боевая единица приобретена");
			// Concatenating this value, a number such as 12, and the value of " hours" gives
			// single spaces on both sides of the number. That is why the first value ends in a
			// space and the second key and value both start with one.
			Locales.Add("Rent military unit expires after","Аренда боевое единицы истекает через ");
			Locales.Add(" hours"," часов");
			Locales.Add("For the purchase of military units, you must have","Для покупки боевой единицы Вам необходимо иметь ");
			Locales.Add("The cost of a military unit ","Стоимость боевой единицы ");
			// Unlike the lowercase "insufficient funds" added later in this branch, this key
			// starts with a capital. Because lookups are case sensitive, both must be spelled
			// exactly as callers use them.
			Locales.Add("Insufficient funds","Недостаточно средств");
			Locales.Add("Available purchase","Доступна покупка");
			Locales.Add("Purchase of combat unit is temporarily unavailable","Приобретение боевой единицы временно недоступно");
			Locales.Add("Rent for 24 hours","Аренда на 24 часа");
			Locales.Add("Available for rent for 24 hours","Доступна аренда на 24 часа");
			Locales.Add("Combat units temporarily unavailable","Боевая единица временно недоступна");
			Locales.Add("Results","Итоги боя");
			Locales.Add("Player name","Имя игрока");
			Locales.Add("Scores","Очки");
			
			Locales.Add("Victory","Победа");
			Locales.Add("Defeat","Поражение");
			
			Locales.Add("LoadingProfile","Загрузка профиля");
			
			Locales.Add("next","следующий");
			Locales.Add("previous","предыдущий");
			
			Locales.Add("Rent","Арендовать");
			Locales.Add("Buy","Купить");
			
			Locales.Add("warning","внимание");
			Locales.Add("added objectives","добавлены задачи");
			Locales.Add("the best in the team","лучший в команде");
			
			// Same spacing rule as the rent entries: the prefix ends in a space and " seconds"
			// starts with one, so a number joined between them reads cleanly.
			Locales.Add("respawn after ","Возрождение через ");
			Locales.Add(" seconds"," секунд");
			
			Locales.Add("hangar","ангар");
			Locales.Add("select","выбрать");
			
			// Environment.NewLine splits this button caption over two lines. "Reload list" below
			// does the same.
			Locales.Add("back to menu","вернуться в" + System.Environment.NewLine + "меню");
		
			Locales.Add("Loading","Загрузка");
			Locales.Add("advanced training","Режим игры: [ff6600]продвинутое обучение[-]");
		
			Locales.Add("Current gaming session","Текущие игровые сессии");
			Locales.Add("Required player level","Требуемый уровень игрока");
			Locales.Add("Status: Empty","Статус: Пустая");
			Locales.Add("Status: Open","Статус: Открыта");
			Locales.Add("from","от");
			Locales.Add("Number of players","Количество игроков");
			// "SAT" yields the same caption as "satellite tracking station" above. "training
			// ground" is a separate key from "MapIsland", although its value also names the
			// training-ground map.
			Locales.Add("SAT","Карта: [ff6600]Антенна[-]");
			Locales.Add("training ground","КАРТА: [ff6600]полигон[-]");
			Locales.Add("Training","Режим игры: [ff6600]обучение[-]");
			Locales.Add("to","до");
			// These keys contain markup themselves, so a lookup must pass the exact string,
			// including the [ffaaaa] colour code and the closing [-].
			Locales.Add("Status: [ffaaaa]Close[-]","Статус: [ffaaaa]Закрыта[-]");
			Locales.Add("Status: [ffaaaa]Full[-]","Статус: [ffaaaa]Заполнена[-]");
			// Whole sentences serve as keys here, so any change to the English key text breaks
			// lookups unless callers change with it.
			Locales.Add("Selected game session closed due to fast approaching the end of the game. Select another game session.","Выбранная игровая сессия закрыта по причине скорого приближения окончания игры. Выберете другую игровую сессию.");
			Locales.Add("Selected game session is full and can not accept new players. Select another game session.","Выбранная игровая сессия заполнена и не может принять новых игроков. Выберете другую игровую сессию.");
			Locales.Add("Accumulated experience do not meet the requirements of the selected game session. Select another game session.","Накопленный Вами опыт не соответствует требованиям выбранной игровой локации. Выберете другую игровую локацию.");
			Locales.Add("Reload list","Обновить" + System.Environment.NewLine + "список");
			// The doubled single quotes are literal characters in a C# string and are displayed as
			// two apostrophes around the button name.
			Locales.Add("To start the game choose one of the current gaming session in the list.","Для начала игры выберете одну из текущих игровых сессий в списке." + System.Environment.NewLine + "Для обновления списка игровых сессий нажмите ''Обновить список''");
			
			Locales.Add("Shop","Магазин");
			Locales.Add("Profile","Личное дело");
		
			Locales.Add("buy gold coins","Купить золотые монеты");
			Locales.Add("Change","Изменить");
			
			Locales.Add("top players:","Лучшие игроки:");
			
			Locales.Add("top countries:","Лучшие страны:");
			
			
            // Bare map and mode names with no prefix or colour markup, each paired with a
            // captioned key above by adding 2 to the key.
            Locales.Add("MapIsland2","Полигон");
            Locales.Add("aul2","Аул");
			
            Locales.Add("assault2","встречный");
			Locales.Add("Training2","обучение");
			Locales.Add("advanced training2","прод. обучение");
		
			Locales.Add("satellite tracking station2","Антенна");
			
			Locales.Add("Change player name","Изменить имя игрока");
			
			Locales.Add("select the desired map","выберете желаемую карту");
			// {G} is literal text in this value; nothing in this class replaces it.
			Locales.Add("instant respawn","мгновенное возрождение 5{G}");
			Locales.Add("repeat","Повторить");
			Locales.Add("Press here to type","Введите сообщение");
			Locales.Add("Team","Команде");
			Locales.Add("All","Всем");
			
			// The six-hour interval appears only in the text; nothing here reads or checks a
			// timer.
			Locales.Add("ForPremiumOnly","Выбор игровой локации и режима игры доступны только игрокам с активной премиум подпиской и игрокам с активным разовым премиум доступом, предоставляемым всем игрокам каждые 6 часов. Воспользуйтесь режимом случайного боя.");
			
			
			Locales.Add("Random battle","Случайный бой");
			
			
			Locales.Add("return to Battle","вернуться в бой");
			Locales.Add("leave the Battle","покинуть бой");
			
		// Although indented less, these entries are still inside the Russian branch's braces.
		Locales.Add("one day","один день");
		Locales.Add("one week","одна неделя");
		Locales.Add("one month","один месяц");
		Locales.Add("three months","три месяца");
		Locales.Add("Premium subscription","Премиум подписка");
		Locales.Add("insufficient funds","Недостаточно средств");
		
		Locales.Add("buy silver coins","купить серебряные монеты");
		Locales.Add("gold","золото");
		Locales.Add("silver","серебро");
		Locales.Add("Premium","премиум");
		
		// Period labels for the this day, this week, this month and total views.
		Locales.Add("this day","за день");
		Locales.Add("this week","за неделю");
		Locales.Add("this month","за месяц");
		Locales.Add("total","общий");
		
		Locales.Add("Premium Account","Премиум аккаунт");
		Locales.Add("A one-time premium account","Разовый премиум аккаунт");
		// The value ends with a space, leaving room for a time to be appended.
		Locales.Add("A one-time premium in ","Разовый премиум через ");
		Locales.Add("In combat with a premium account","В бою с премиум аккаунтом");
		Locales.Add("In combat with the active one-time premium account","В бою с активным разовым премиум аккаунтом");
		Locales.Add("In combat without a premium account","В бою без премиум аккаунта");
			
		}
		else
		{
			// English fallback for every language other than Russian. It holds the same keys as
			// the Russian branch, some in a different order. Order has no effect on lookups, but a
			// key added to only one branch is absent whenever the other language is active.
			Locales.Add("StartGame","Start game");
			Locales.Add("Quit","Quit");
			Locales.Add("ReconnectToGameServer","Reconnecting to the game server.");
			Locales.Add("LoadingTheGamingProfile","Loading the gamer profile.");
			Locales.Add("YourVersionOfTheGameIsOutdatedTryToUpdateTheGame","Your version of the game is outdated. Try to update the game.");
			Locales.Add("GameProfileLoadedSuccessfullySearchForaGameServer","Searching for a game server.");
			Locales.Add("ErrorLoadingGameProfileHavingProblemsConnectingToInternet","Problems with Internet connection.");
			Locales.Add("WelcomeToFrontlineBattlesOnline","Welcome to [b] Frontline Battles Online v 1.0 [/b]");
			Locales.Add("ReconnectToGameServerCCU","All game servers are full. Reconnecting to the game server.");
			
			Locales.Add("confirmation","Confirmation");
			Locales.Add("Cancel","Cancel");
			Locales.Add("Areyousureyouwanttoleavethegame","Are you sure you want to quit the game?");
			
			Locales.Add("briefing","Briefing");
			Locales.Add("LeaveTheBattle","Leave the battle");
			Locales.Add("Fight","Fight");
			Locales.Add("BackInTheFight","Back in the fight");
			
			Locales.Add("empty","-empty-");
			Locales.Add("allies","allies");
			Locales.Add("enemies","enemies");
			
			Locales.Add("situation","[b][ff6600]Objective[-][/b]" + System.Environment.NewLine + "Destroy enemy artillery.");
			Locales.Add("situation2","[b][ff6600]Objective[-][/b]" + System.Environment.NewLine + "Destroy enemy artillery and support.");
			Locales.Add("situation3","[b][ff6600]Objective[-][/b]" + System.Environment.NewLine + "One point is removed for each death of the player. The team lost all points are lost.");
			
			Locales.Add("RedTeam","Red team");
			Locales.Add("BlueTeam","Blue team");
			
            // English captions use an uppercase "MAP:" prefix. Map and mode captions are
            // interleaved here, which does not affect lookups.
            Locales.Add("MapIsland","MAP: [ff6600]training ground[-]");
		
		    // The doubled single quotes around training are literal characters in the displayed
		    // text. The "Training" key below shows the same mode without them.
		    Locales.Add("training","Game mode: [ff6600]''training''[-]");
			
			Locales.Add("aul","MAP: [ff6600]Aul[-]");
		
			Locales.Add("satellite tracking station","MAP: [ff6600]SAT[-]");
            Locales.Add("assault","Game mode: [ff6600]encounter[-]");

            
			
            
			
			Locales.Add("Areyousureyouwanttoleavethebattle","Are you sure you want to leave the battle?");
            Locales.Add("ReturnOnTheBattlefield","Return on the battlefield !");
			Locales.Add("ConnectionToTheGameServerIsBroken","Connection to the game server is broken." + System.Environment.NewLine + "Check your Internet connection.");
            Locales.Add("continue","continue");
			Locales.Add("YourTeamWasDefeated","Your team was defeated !");
			Locales.Add("CongratulationsYourTeamWon","Congratulations:" + System.Environment.NewLine + "Your team won");
			Locales.Add("RatethisGame","Rate this Game");
			
			Locales.Add("LastWin","Recent triumph: ");
			
			Locales.Add("check your fire: friendly fire","Check your fire:" + System.Environment.NewLine + "friendly fire !");
			Locales.Add("destroy","destroy");
			
			Locales.Add("Save","Save");
			Locales.Add("The sensitivity of the accelerometer","The sensitivity of the accelerometer");
			Locales.Add("Select your preferred way to control the game","Select your preferred way to control the game:" + System.Environment.NewLine + "[ff6600] tilt device [-] or [ff6600] screen joysticks [-]");
			
			Locales.Add("Settings","Settings");
			
			Locales.Add("joined","joined");
			Locales.Add("left the battle","left the battle");
			Locales.Add("crashed","crashed");
			
			Locales.Add("Your combat unit destroyed by","Your combat unit destroyed");
			
			Locales.Add("AdditionNUR","AdditionNUR");
			Locales.Add("TempUnav","TempUnav");
			// From here on, many English values repeat their key exactly, because those keys are
			// the English wording.
			Locales.Add("military unit purchased","military unit purchased");
			Locales.Add("Rent military unit expires after","Rent military unit expires after ");
			Locales.Add(" hours"," hours");
			Locales.Add("For the purchase of military units, you must have","For the purchase of military units, you must have ");
			Locales.Add("The cost of a military unit ","The cost of a military unit ");
			Locales.Add("Insufficient funds","Insufficient funds");
			Locales.Add("Available purchase","Available purchase");
			Locales.Add("Purchase of combat unit is temporarily unavailable","Purchase of combat unit is temporarily unavailable");
			Locales.Add("Rent for 24 hours","Rent for 24 hours");
			Locales.Add("Available for rent for 24 hours","Available for rent for 24 hours");
			Locales.Add("Combat units temporarily unavailable","Combat units temporarily unavailable");
			Locales.Add("Results","Results");
			Locales.Add("Player name","Player name");
			Locales.Add("Scores","Scores");
			
			Locales.Add("Victory","Victory");
			Locales.Add("Defeat","Defeat");
			
			Locales.Add("LoadingProfile","Loading profile");
			
			Locales.Add("next","next");
			Locales.Add("previous","previous");
			
			Locales.Add("Rent","Rent");
			Locales.Add("Buy","Buy");
			
			Locales.Add("warning","warning");
			Locales.Add("added objectives","added objectives");
			Locales.Add("the best in the team","the best in the team");
			
			Locales.Add("respawn after ","respawn after ");
			Locales.Add(" seconds"," seconds");
			
			Locales.Add("hangar","hangar");
			Locales.Add("select","select");
			
			Locales.Add("back to menu","Back to" + System.Environment.NewLine + "menu");
			
			Locales.Add("Loading","Loading");
			
			Locales.Add("Current gaming session","Current gaming session");
			Locales.Add("Required player level","Required player level");
			Locales.Add("Status: Empty","Status: Empty");
			Locales.Add("Status: Open","Status: Open");
			Locales.Add("from","from");
			Locales.Add("Number of players","Number of players");
		    Locales.Add("SAT","MAP: [ff6600]SAT[-]");
		    Locales.Add("training ground","MAP: [ff6600]training ground[-]");
		
		    Locales.Add("Training","Game mode: [ff6600]training[-]");
			Locales.Add("advanced training","Game mode: [ff6600]advanced training[-]");
			
			Locales.Add("to","to");
			Locales.Add("Status: [ffaaaa]Close[-]","Status: [ffaaaa]Close[-]");
			Locales.Add("Status: [ffaaaa]Full[-]","Status: [ffaaaa]Full[-]");
			Locales.Add("Selected game session closed due to fast approaching the end of the game. Select another game session.","Selected game session closed due to fast approaching the end of the game. Select another game session.");
			Locales.Add("Selected game session is full and can not accept new players. Select another game session.","Selected game session is full and can not accept new players. Select another game session.");
			// The value says "game mode" where the key says "game session", so the displayed text
			// differs from the key even in English.
			Locales.Add("Accumulated experience do not meet the requirements of the selected game session. Select another game session.","Accumulated experience do not meet the requirements of the selected game mode. Select another game mode.");
			Locales.Add("Reload list","Reload" + System.Environment.NewLine + "list");
			Locales.Add("To start the game choose one of the current gaming session in the list.","To start the game choose one of the current gaming session in the list." + System.Environment.NewLine + "To refresh the list of game sessions, press ''Reload list''");
			
			Locales.Add("Shop","Shop");
			Locales.Add("Profile","Profile");
			
		    Locales.Add("buy gold coins","Buy gold coins");
			Locales.Add("Change","Change");
			
			Locales.Add("top players:","top players:");
			
			Locales.Add("top countries:","top countries:");
			
			
            Locales.Add("MapIsland2","training ground");
			Locales.Add("aul2","Aul");
			
		    Locales.Add("satellite tracking station2","SAT");
		
		    Locales.Add("Training2","training");
			Locales.Add("advanced training2","adv. training");
            Locales.Add("assault2","encounter");
			
			
			Locales.Add("Change player name","Change player name");
			
			Locales.Add("select the desired map","select the desired map");
			Locales.Add("instant respawn","instant respawn 5{G}");
			Locales.Add("repeat","repeat");
			Locales.Add("Press here to type","Press here to type");
			Locales.Add("Team","Team");
			Locales.Add("All","All");
			
			Locales.Add("ForPremiumOnly","The choice of gaming location and game modes are available only to players with an active subscription and premium players with an active one-time premium access provided to all players every 6 hours. Use a random battle mode.");
			
			Locales.Add("Random battle","Random Battle");
			
			
			Locales.Add("return to Battle","return to Battle");
			Locales.Add("leave the Battle","leave the Battle");

		// Less indented, but still inside the else block, like the matching Russian entries.
		Locales.Add("one day","one day");
		Locales.Add("one week","one week");
		Locales.Add("one month","one month");
		Locales.Add("three months","three months");
		Locales.Add("Premium subscription","Premium subscription");
		Locales.Add("insufficient funds","insufficient funds");
		
		Locales.Add("buy silver coins","Buy silver coins");
		Locales.Add("gold","gold");
		Locales.Add("silver","silver");
		Locales.Add("Premium","Premium");
		
		Locales.Add("this day","this day");
		Locales.Add("this week","this week");
		Locales.Add("this month","this month");
		Locales.Add("total","total");
		
		Locales.Add("Premium Account","Premium Account");
		Locales.Add("A one-time premium account","A one-time premium account");
		Locales.Add("A one-time premium in ","A one-time premium in ");
		Locales.Add("In combat with a premium account","In combat with a premium account");
		Locales.Add("In combat with the active one-time premium account","In combat with the active one-time premium account");
		Locales.Add("In combat without a premium account","In combat without a premium account");
		}
	}
}
