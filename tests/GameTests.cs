// One test for each thing the game does, through the scenes that example/ builds and its frame
// loop, then the rules those rest on.
using System.Linq;
using SDK.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this resets the static state the tests share:
    /// prefs, ad switches, recorded ad calls, rewarded info, opened URLs and the more-games list.
    /// Host.Begin resets the engine itself.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        SDKControl.fill = SDKControl.neverFinish = false;
        SDKControl.calls.Clear();
        RewaredAdControl.info = "";
        Application.opened.Clear();
        ConstantSdk.listMoreApp = null;
    }

    /// <summary>
    /// A port probed free with nothing started on it, so the more-games request gets no answer.
    /// </summary>
    static string NoServer => "http://127.0.0.1:" + MoreGameServer.FreePort() + "/";
    static Player_Move_Script Bike => Host.Find<Player_Move_Script>();

    /// <summary>
    /// Starts at Splash and runs 5 frames, which the first test expects to end on MainMenu, then
    /// returns that state line.
    /// </summary>
    static string Menu(string moreGames = null)
    {
        Host.Begin(moreGames ?? NoServer);
        return Host.Do("wait 0.1");
    }

    /// <summary>
    /// Goes from the menu through Play to level select, loads the chosen level and runs one more
    /// frame.
    /// </summary>
    static void Level(int level)
    {
        Menu();
        Host.Do("click Game_Menu_Script.Play");
        Host.Do("click Load_Level_Script.Load_Level " + level);
        Host.Do("wait 0.02");
    }

    /// <summary>
    /// Runs once with the start ad loading and once with it failing.
    /// </summary>
    [Theory, InlineData(true), InlineData(false)]
    public void Splash_reads_the_rewarded_info_and_reaches_the_menu_whether_the_start_ad_loads_or_fails(bool fill)
    {
        SDKControl.fill = fill;
        RewaredAdControl.info = "{\"main_type\":\"net1\",\"main_id\":\"m1\",\"default_type\":\"net2\",\"default_id\":\"d1\"}";
        Assert.StartsWith("scene=MainMenu", Menu());
        // The start ad is shown only when it loads.
        Assert.Equal(fill, SDKControl.calls.Contains("showAds start_app"));
        var info = ConstantSdk.rewardAdsInforObject;
        Assert.Equal(("net1", "m1", "net2", "d1"), (info.main_type, info.main_id, info.default_type, info.default_id));
    }

    [Fact]
    public void Splash_shows_the_network_popup_after_six_seconds_when_the_sdk_never_finishes()
    {
        SDKControl.neverFinish = true;
        Host.Begin(NoServer);
        // 5.9 s is 295 frames and the popup is still hidden; 10 more frames pass 6 s.
        Assert.DoesNotContain("popupNetwork", Host.Do("wait 5.9"));
        Assert.Contains("shown=[popupNetwork]", Host.Do("wait 0.2"));
        Assert.StartsWith("scene=MainMenu", Host.Do("click btnStartGame"));
    }

    [Fact]
    public void More_games_from_the_server_show_its_icons_and_open_the_entrys_url()
    {
        // A real local server reading moregames.json; Menu hands it the same address Main would.
        using var server = new MoreGameServer(MoreGameServer.FreePort());
        Menu(server.url + "index.php?index=info");
        // WWW names its texture after the URL and Sprite.Create names the sprite after the
        // texture, so the sprite name is the icon URL the server built.
        Assert.Equal(server.url + "icons/1.png", Host.Named("btn_mg4").GetComponent<Image>().sprite.name);
        Host.Do("click btn_mg4");
        // The opened URL comes from the server's list entry for that button.
        Assert.Equal("https://store.example/apps/moregame1", Application.opened.Single());
    }

    [Fact]
    public void More_games_without_a_server_open_the_store_page_of_the_packages()
    {
        Menu();
        // With no server the list stays null, and button 2 falls back to the store page of
        // package2, which Host's MainMenu sets.
        Assert.Null(ConstantSdk.listMoreApp);
        Host.Do("click btn_mg2");
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.moto2", Application.opened.Single());
    }

    [Fact]
    public void Menu_shows_the_banner_answers_escape_with_or_without_an_exit_ad_rates_and_quits()
    {
        Menu();
        Assert.True(BannerAdControl.showing);
        // Escape with no exit ad loaded shows the quit panel.
        Assert.Contains("shown=[MoreGameQuit]", Host.Do("key Escape 0.02"));
        SDKControl.fill = true;
        Host.Do("key Escape 0.02");
        Host.Do("click MenuDemoControl.Rate");
        // The second Escape, with an ad loaded, must record showTest and then showExitAds,
        // followed by Rate's RateGame.
        Assert.Equal(new[] { "showTest Khong load dc exit ads", "showExitAds", "RateGame" }, SDKControl.calls.TakeLast(3));
        // The constructor does not reset the quit flag.
        Application.quit = false;
        Host.Do("click MenuDemoControl.QQQQQ");
        Assert.True(Application.quit);
    }

    [Fact]
    public void Play_goes_through_the_loading_screen_or_straight_to_the_next_scene()
    {
        Menu();
        var menu = Host.Find<MenuDemoControl>();
        // Play is called directly, so no frame runs: time is stopped, the banner is hidden and the
        // Loading panel is active with MenuLevel. The next frame's Start restores time and loads
        // the scene, and Do builds it.
        menu.Play();
        Assert.Equal((0f, false, true, "MenuLevel"), (Time.timeScale, BannerAdControl.showing, Host.Named("Loading").activeSelf, menu._loading.NextScenes));
        Assert.StartsWith("scene=MenuLevel timeScale=1 ", Host.Do("wait 0.02"));

        Menu();
        // With no loading screen, Play must reach MenuLevel within the same command, with time
        // running.
        Host.Find<MenuDemoControl>()._loading = null;
        Assert.StartsWith("scene=MenuLevel timeScale=1 ", Host.Do("click MenuDemoControl.Play"));
    }

    [Fact]
    public void Menu_stars_and_sound_follow_the_stored_keys_and_a_rating_from_four_rates_the_game()
    {
        PlayerPrefs.SetInt(Game_Menu_Script.Key_Star, 2);
        // Key_Star 2 lights two stars; the icons list follows build order.
        Assert.Contains("Sound_bt:sound_on,Star1:star_on,Star2:star_on,Star3:star_off", Menu());
        // Rate_Star 3 lights three stars and calls no rating; Rate_Star 4 rates the game and shows
        // Rate_im.
        Assert.Contains("shown=[] icons=[Sound_bt:sound_on,Star1:star_on,Star2:star_on,Star3:star_on,Star4:star_off", Host.Do("click Game_Menu_Script.Rate_Star 3"));
        Assert.DoesNotContain("RateGame", SDKControl.calls);
        Assert.Contains("shown=[Rate_im]", Host.Do("click Game_Menu_Script.Rate_Star 4"));
        Assert.Contains("RateGame", SDKControl.calls);
        // Sound turns the icon to sound_off, mutes and stores Key_Sound 1, while Key_Star keeps 4.
        Assert.Contains("Sound_bt:sound_off,Star1:star_on,Star2:star_on,Star3:star_on,Star4:star_on,Star5:star_off] muted=True Key_Level=0 Key_Star=4 Key_Sound=1", Host.Do("click Game_Menu_Script.Sound"));
        Assert.Contains("shown=[Rate_pn]", Host.Do("click Game_Menu_Script.Rate Rate_pn"));
        Assert.Contains("shown=[] ", Host.Do("click Game_Menu_Script.Exit Rate_pn"));
    }

    [Fact]
    public void Level_select_unlocks_up_to_the_progress_and_loads_at_most_one_past_it()
    {
        PlayerPrefs.SetInt(Game_Level_Script.Key_Level, 2);
        PlayerPrefs.SetInt(Game_Level_Script.Key_Sound, 1);
        Menu();
        // Progress 2 unlocks levels 1 to 3, and the stored sound value 1 arrives muted.
        Assert.Contains("shown=[Level_Txt1,Level_Txt2,Level_Txt3,Lock_Level4,Lock_Level5] icons=[] muted=True", Host.Do("click Game_Menu_Script.Play"));
        // Level 4 is two past the progress, so the scene stays; level 3 loads.
        Assert.StartsWith("scene=MenuLevel", Host.Do("click Load_Level_Script.Load_Level 4"));
        Assert.StartsWith("scene=Level3", Host.Do("click Load_Level_Script.Load_Level 3"));
    }

    [Fact]
    public void Pause_stops_time_and_riding_until_resume_and_the_level_buttons_load_their_scenes()
    {
        Level(1);
        Host.Do("click Player_Control_Script.Up_Speed_Enter");
        Assert.Contains("timeScale=0 shown=[Pause_pn]", Host.Do("click Game_Level_Script.Pause"));
        // 50 paused frames leave the motor at -10, and the first frame after Resume takes it to
        // -20: 10 per running frame, the bike's Vel.
        Assert.Contains("motor=-10 ", Host.Do("wait 1"));
        Assert.Contains("timeScale=1 shown=[] ", Host.Do("click Game_Level_Script.Resume"));
        Assert.Equal(-20, Bike.Backwheel.motor.motorSpeed);
        Assert.Contains("Sound_bt:sound_off] muted=True", Host.Do("click Game_Level_Script.Sound"));
        Host.Do("click Game_Level_Script.Pause");
        // Restart reloads the same level with time running again; Home goes to level select.
        Assert.Contains("scene=Level1 timeScale=1 ", Host.Do("click Game_Level_Script.Restart"));
        Host.Do("click Game_Level_Script.Pause");
        Assert.StartsWith("scene=MenuLevel timeScale=1 ", Host.Do("click Game_Level_Script.Home"));
    }

    [Fact]
    public void Throttle_ramps_to_max_speed_brake_stops_both_motors_and_lean_sets_limits_and_torque()
    {
        Level(1);
        // Bike1 stays inactive, so Bike0 rides.
        Assert.False(Host.Named("Bike1").activeSelf);
        // K held for 50 frames ramps the motor 10 per frame, to -500.
        Assert.Contains("motor=-500 ", Host.Do("key K 1"));
        Host.Do("click Player_Control_Script.Up_Speed_Enter");
        // 105 more frames would pass -1000; MaxSpeed holds the motor there.
        Assert.Contains("motor=-1000 ", Host.Do("wait 2.1"));
        Assert.Contains("motor=0 ", Host.Do("click Player_Control_Script.Stop_Speed_Enter"));
        // Braking turns both wheels' motors on at speed 0.
        Assert.True(Bike.Fontwheel.useMotor && Bike.Fontwheel.motor.motorSpeed == 0);
        Host.Do("click Player_Control_Script.Stop_Speed_Exit");
        // One frame of J applies Force 300 as torque and sets a lean limit of -24; the next frame
        // without the key puts the limit back to 0.
        Assert.Contains("torque=300 lean=-24 ", Host.Do("key J 0.02"));
        Assert.Contains("lean=0 ", Host.Do("wait 0.02"));
        Assert.Contains("torque=0 lean=12 ", Host.Do("click Player_Control_Script.Down_Enter"));
        Host.Do("click Player_Control_Script.Down_Exit");
        // With the front wheel moved behind the back one, J still sets -24 but adds no torque.
        Bike.Fontwheel_bd.transform.position = new Vector3(-2, 0.5f, 0);
        Assert.Contains("torque=0 lean=-24 ", Host.Do("key J 0.1"));
    }

    [Fact]
    public void Head_on_the_ground_drops_the_rider_and_loses_with_the_destroy_sound()
    {
        Level(1);
        Host.Do("touch Ground");
        // With the default breakForce, ground contact disables all three rider hinges.
        Assert.False(Bike.Body_Rider.enabled || Bike.Hand_Rider.enabled || Bike.Foot_Rider.enabled);
        // Lose_pn appears between 1.9 and 2.1 s, with the destroy sound and exactly one game-over
        // ad.
        Assert.DoesNotContain("Lose_pn", Host.Do("wait 1.9"));
        Assert.Contains("shown=[Lose_pn]", Host.Do("wait 0.2"));
        Assert.Equal("Sound_Destroy", Bike.GetComponent<AudioSource>().playing.name);
        Assert.Single(SDKControl.calls, "loadAndShowAds game_over");
    }

    [Fact]
    public void A_head_hinge_of_40_holds_and_falling_below_Dis_y_loses_without_the_sound()
    {
        Level(1);
        // breakForce 40 keeps the rider on; falling to y -11, below Dis_y -10, still loses, and
        // Sound_Play remains the last clip.
        Host.All<Head_Rider_Script>().First().My_Hinge.breakForce = 40;
        Host.Do("touch Ground");
        Assert.True(Bike.Body_Rider.enabled);
        Host.Do("move 0 -11");
        Assert.Contains("shown=[Lose_pn]", Host.Do("wait 2.1"));
        Assert.Equal("Sound_Play", Bike.GetComponent<AudioSource>().playing.name);
        Assert.Contains("loadAndShowAds game_over", SDKControl.calls);
    }

    [Fact]
    public void Win_raises_the_progress_for_the_newest_level_only_and_returns_to_level_select()
    {
        Level(1);
        // A win on level 1 with progress 0 raises it to 1 at once.
        Assert.Contains("Key_Level=1", Host.Do("touch Win"));
        Assert.Contains("shown=[Win_pn]", Host.Do("wait 2.1"));
        // Win_pn appears by 2.1 s, and level select comes within 3 s more.
        Assert.StartsWith("scene=MenuLevel", Host.Do("wait 3"));
        Host.Do("click Load_Level_Script.Load_Level 1");
        Host.Do("wait 0.02");
        // Winning level 1 again leaves the progress at 1, yet the win ad is shown both times.
        Assert.Contains("Key_Level=1", Host.Do("touch Win"));
        Assert.Equal(2, SDKControl.calls.Count(c => c == "loadAndShowAds win_game"));
    }

    [Fact]
    public void Camera_follows_four_ahead_inside_its_bounds_and_scrolls_the_land()
    {
        Level(1);
        Host.Do("move 50 -5");
        // A bike at x 50 puts the camera at 54, four ahead; y stays at Bottom 1 even though the
        // bike is at -5.
        Assert.Contains("camera=54 land=0.5", Host.Do("wait 0.02"));
        Assert.Equal(1f, Host.Find<Camera_Script>().transform.position.y);
        Host.Do("move 1000 2");
        // Far to the right the camera is clamped to Right 196, and far to the left to left 4.
        Assert.Contains("camera=196 ", Host.Do("wait 0.02"));
        Host.Do("move -50 2");
        Assert.Contains("camera=4 ", Host.Do("wait 0.02"));
    }
}
