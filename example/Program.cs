/*
 * Plays seventeen numbered jobs against a scene built in code and prints what each leaves on
 * screen, in the save, in the share sheet or in the trackers. A Scene seeded with 5 is created
 * first, and every job then drives the same objects in turn, so a job can see state left by
 * earlier ones. Time only moves when Scene.Run or Scene.Swipe steps the engine, and each step is a
 * 0.05 s frame. The local functions at the end print the job headers, turn an object's active flag
 * into "on" or "off", and check shares and achievements after jobs 6 to 8.
 */
using System;
using System.IO;
using System.Linq;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.UI;

// The engine's host: builds the scene, runs the player loop and plays each job as the player and the
// game would start it, printing what the screen shows and what was saved, shared or tracked.
using var scene = new Scene(seed: 5);
var banners = scene.Banners;
var run = EndlessDodge.Instance;
// The share sheet is read once here, after the scene exists, and Achievement keeps reading this
// same sheet in every later job.
var sheet = CoreServices.Instance.Share;
// Advances one 0.05 s frame, because 0.05 / 0.05 - 0.001 rounds up to 1, so each job starts after
// the scene has had one update.
scene.Run(0.05f);

Job(1, "Results-screen banners");
banners.ShowBanners();
Console.WriteLine($"Tracks: {banners.CurrentTrack1}, {banners.CurrentTrack2}, {banners.CurrentTrack3}; panel at y {banners.transform.position.y}");
// Lists the names of the panel's direct children whose own active flag is set.
Console.WriteLine("Showing: " + string.Join(", ", Enumerable.Range(0, banners.transform.childCount).Select(i => banners.transform.GetChild(i).gameObject).Where(g => g.activeSelf).Select(g => g.name)));
banners.HandleGiftReceived();
Console.WriteLine($"Gift claimed: \"{banners.GiftTimeText.text}\"");
MissionManager.Instance.WonMission = new Mission() { description = "Dodge 20 meteors", progress = 20, goal = 20 };
banners.HandleMissionReceived();
Console.WriteLine($"Mission won: \"{banners.MissionText.text}\", collect button {On(banners.MissionButtonEnabled)}, cross line {On(banners.MissionCrossLine)}");

Job(2, "Earn coins by video");
int coins = PDSaveManager.Coins;
banners.ShowVideoEarnCoins();
// The second call is made in the same frame as the first, with no step between them.
banners.ShowVideoEarnCoins();
// 0.5 s is ten frames, which gives anything the two calls started time to finish before coins are
// compared.
scene.Run(0.5f);
Console.WriteLine($"EarnCoinsUsed {banners.EarnCoinsUsed}; coins {coins} -> {PDSaveManager.Coins}");

Job(3, "Go to the store from a banner");
banners.GoToStore();
scene.Run(0.1f);
// The second press comes two frames after the first one.
banners.GoToStore();
scene.Run(0.5f);
Console.WriteLine($"OpenStoreOnStartMainMenu {CoreServices.Instance.OpenStoreOnStartMainMenu}; run restarted: over {run.isGameOver}, timer {run.timer:0.00} s");

Job(4, "Friends leaderboard banner");
scene.Friends.gameObject.SetActive(true);
Console.WriteLine($"Logged out: connect prompt {On(scene.Friends.ConnectContainer.gameObject)}");
scene.Friends.Connect();
scene.Run(0.3f);
// Each box's children are Avatar, Name and Score in that order, as Scene builds them, so the
// indexes 0, 1 and 2 match that layout.
foreach (var box in scene.Friends.FriendBoxes.Where(b => b.gameObject.activeSelf))
    Console.WriteLine($"  {box.GetChild(1).GetComponent<Text>().text,-18} {box.GetChild(2).GetComponent<Text>().text,4}  avatar {box.GetChild(0).GetComponent<Image>().sprite.name}");

Job(5, "In-app store");
Console.WriteLine($"Price of {PurchaseManager.COIN_PACK_1}: {scene.Store.GetPriceTag(PurchaseManager.COIN_PACK_1)}");
coins = PDSaveManager.Coins;
scene.Store.BuyProductID(PurchaseManager.COIN_PACK_1);
Console.WriteLine($"Unpaid purchase: coins {coins} -> {PDSaveManager.Coins}");
scene.Store.RestorePurchases();

Job(6, "Game-over photo and its share");
// The coroutine is started here and only advances while the engine steps, so the 0.6 s run (twelve
// frames) gives it time to finish.
scene.Share.StartCoroutine(scene.Share.TakeDeathScreenshot("45", 2));
scene.Run(0.6f);
Console.WriteLine($"Score \"{scene.Share.Scoretext.text}\", stars {string.Join(" ", scene.Share.ScoreStars.Select(s => On(s.gameObject)))}, " +
    $"animator {string.Join(",", scene.Share.GetComponent<Animator>().triggers)}, photo {scene.Share.GameoverPhoto.sprite?.texture.width}px");
scene.Share.ShareGameplayScreenshot();
Achievement();

Job(7, "New character share");
scene.StoreShare.TakeNewCharacterShot("", 0);
scene.Run(0.05f);
Console.WriteLine($"Photo shown: {scene.StoreShare.Photo.sprite != null}");
scene.StoreShare.ShareScreenshotNewCharacter();
Achievement();

Job(8, "Score share shot");
scene.ScoreShare.TakeScoreShareShot("45", 2);
scene.Run(0.05f);
Achievement();

Job(9, "Share popup");
// Reuses the game-over photo from job 6, so this job depends on job 6 having run first.
scene.Popup.Show(scene.Share.GameoverPhoto.sprite, PopupShare.POPUP_SHARE_TYPE.GOOD_SCORE);
Console.WriteLine($"Popup shows {scene.Popup.Screenshot.sprite.texture.width}px screenshot, type {scene.Popup.Type}");
scene.Popup.Share();
scene.Run(1.1f);
Console.WriteLine($"Popup animator: {string.Join(",", scene.Popup.GetComponent<Animator>().triggers)}; clicks played {SoundController.Instance.GetComponent<AudioSource>().played.Count}");

Job(10, "Swipe controls");
Console.WriteLine($"Player at ({run.PlayerX}, {run.PlayerY})");
// A finger goes down, moves on each of three frames, and lifts: four 0.05 s frames and 120 px to
// the right in all.
scene.Swipe(0.05f, new Vector2(200, 200), new Vector2(240, 200), new Vector2(280, 200), new Vector2(320, 200));
Console.WriteLine($"Swipe right over three frames: player at ({run.PlayerX}, {run.PlayerY})");
// The same four frames, but moving only 15 px up.
scene.Swipe(0.05f, new Vector2(200, 200), new Vector2(200, 205), new Vector2(200, 210), new Vector2(200, 215));
Console.WriteLine($"Short swipe up: player at ({run.PlayerX}, {run.PlayerY})");
// The flag is set by hand so the next swipe arrives while the run is over.
run.isGameOver = true;
scene.Swipe(0.05f, new Vector2(200, 200), new Vector2(160, 200), new Vector2(120, 200), new Vector2(80, 200));
Console.WriteLine($"Swipe left after game over: player at ({run.PlayerX}, {run.PlayerY})");

Job(11, "Forest lava pit");
scene.Lava.OpenPit();
// The lava flag is set directly between opening and closing, so the readings below show what
// closing does to it over time.
run.IsForestLavaOpen = true;
scene.Lava.ClosePit();
scene.Run(0.2f);
Console.WriteLine($"0.2 s after closing: pit open {scene.Lava.IsPitOpen}, lava {run.IsForestLavaOpen}");
// 0.15 s is three more frames, which puts the total at 0.35 s after closing.
scene.Run(0.15f);
Console.WriteLine($"0.35 s after closing: pit open {scene.Lava.IsPitOpen}, lava {run.IsForestLavaOpen}; animator {string.Join(",", scene.Lava.GetComponent<Animator>().triggers)}");

Job(12, "Game-over screen");
// With the scene's star times of 20, 40 and 60 s, a 45 s run passes the first two thresholds and
// misses the third.
run.timer = 45;
scene.GameOver.gameObject.SetActive(true);
Console.WriteLine($"Run of {run.timer} s: stars {string.Join(" ", PixelDodgeManager.Instance.gameUI.GameoverStars.Select(On))}; selected {Button.selected?.name}");

Job(13, "Pickup looks");
var looks = new Action[] { () => scene.Pickup.MakeCoin(false), () => scene.Pickup.MakeCoin(true), scene.Pickup.MakeHeart, scene.Pickup.MakeMushroom,
    scene.Pickup.MakeStar, scene.Pickup.MakeCold, scene.Pickup.MakeFire };
// string.Join pulls the Select one element at a time, so each look is applied and its sprite name
// is read before the next look is applied.
Console.WriteLine(string.Join(", ", looks.Select(make => { make(); return scene.Pickup.GetComponent<SpriteRenderer>().sprite.name; })));

Job(14, "Meteor");
scene.Meteor.transform.position = new Vector3(700, 300, 0);
for (int i = 0; i < 3; i++)
{
    scene.Run(0.2f);
    Console.WriteLine($"Meteor at {scene.Meteor.transform.position}");
}

Job(15, "Particle sorting");
scene.Run(0.05f);
var renderer = scene.Particles.GetComponent<Renderer>();
Console.WriteLine($"Sparks renderer: layer {renderer.sortingLayerName}, order {renderer.sortingOrder}");

Job(16, "Share button icon");
Console.WriteLine($"Share button shows {scene.ShareButton.transform.GetChild(0).GetComponent<Image>().sprite.name}");

Job(17, "Service starter");
var starterObject = new GameObject("SecondStarter");
starterObject.SetActive(false);
var second = starterObject.AddComponent<ServiceStarter>();
second.PrefabCoreServices = scene.Starter.PrefabCoreServices;
second.PrefabAdsController = scene.Starter.PrefabAdsController;
starterObject.SetActive(true);
Console.WriteLine($"After two starters woke: {UnityEngine.Object.FindObjectsOfType<CoreServices>().Length} CoreServices, {UnityEngine.Object.FindObjectsOfType<AdsController>().Length} AdsController");

void Job(int number, string title) => Console.WriteLine($"\n== Job {number}: {title}");

string On(GameObject go) => go.activeSelf ? "on" : "off";

// Checks the newest share and then steps past ten seconds to see whether an achievement was
// reported.
void Achievement()
{
    // A shared entry carries a file path after " | ", and this line checks whether that file
    // exists on disk.
    Console.WriteLine($"Shared: {sheet.shared.LastOrDefault()} ({(File.Exists(sheet.shared.Last().Split(" | ")[1]) ? "file written" : "no file")})");
    int before = Social.reported.Count;
    // 10.05 s is 201 frames: 10.05 / 0.05 - 0.001 gives about 200.999, which rounds up to 201.
    scene.Run(10.05f);
    Console.WriteLine($"Achievement after 10 s: {Social.reported.Count > before}; last tracked: {Tapjoy.trackedEvents.Last()}");
}

