/*
 * Opens the hero windows from five buttons looked up by child name under this window. Each click
 * asks the shared UIManager instance to load a window. The three draw buttons load the same
 * "pre_ui_hero_draw" window and differ only in the integer second argument. The book and team
 * buttons load their own windows with null there. Handlers are attached only in initComponent, so
 * clicks do nothing before it runs.
 */
using UnityEngine;

public class HeroLeagueUI : WindowBase
{
	UIButton _diamandDraw;
	UIButton _goldDraw;
	UIButton _heartDraw;
	UIButton _heroBook;
	UIButton _heroManager;
	public override void  initComponent ()
	{
		base.initComponent ();
		// Each child must exist under exactly this name, or the chained GetComponent call throws
		// and the handlers below are never attached.
		_diamandDraw = base.transform.Find ("diamandDraw").GetComponent<UIButton> ();
		_goldDraw = base.transform.Find ("goldDraw").GetComponent<UIButton> ();
		_heartDraw = base.transform.Find("heartDraw").GetComponent<UIButton> ();
		_heroBook = base.transform.Find("heroBook").GetComponent<UIButton> ();
		_heroManager =base.transform.Find("heroManager").GetComponent<UIButton> ();
		EventDelegate.Add (_diamandDraw.onClick, new EventDelegate (diamandHandler));
		EventDelegate.Add (_goldDraw.onClick, new EventDelegate (goldHandler));
		EventDelegate.Add (_heartDraw.onClick, new EventDelegate (heartHandler));
		EventDelegate.Add (_heroBook.onClick, new EventDelegate (heroBook));
		EventDelegate.Add (_heroManager.onClick, new EventDelegate (heroManager));
	}
	void diamandHandler(){
		// Diamond passes 1, gold 0 and heart 2; the remaining arguments are identical across all
		// five handlers.
		UIManager.instance.loadWindow ("pre_ui_hero_draw",1,null,null,true,true,0.5f,3);
	}
	void goldHandler(){
		UIManager.instance.loadWindow ("pre_ui_hero_draw",0,null,null,true,true,0.5f,3);

	}
	void heartHandler(){
		UIManager.instance.loadWindow ("pre_ui_hero_draw",2,null,null,true,true,0.5f,3);
	}
	void heroBook(){
		UIManager.instance.loadWindow ("pre_ui_hero_book",null,null,null,true,true,0.5f,3);

	}
	void heroManager(){
		UIManager.instance.loadWindow ("pre_ui_hero_team",null,null,null,true,true,0.5f,3);
	}
}
