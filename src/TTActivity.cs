/*
 * A base screen for subclasses to extend. It builds a shared layout of a title bar, a content area
 * and an optional bottom bar, and puts the views passed to SetContentView(View) into the content
 * area. Bottom-bar views and options-menu entries are kept in dictionaries keyed by integers. Each
 * change to the bar redraws it in key order, and the menu is rebuilt from MenuButtons each time
 * Android prepares it. A "Return" count in result intents lets a chain of screens, started with
 * StartActivity(intent, true), close several levels at once. OnCreate must run before the other
 * members, since it creates the dictionaries and finds the views.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace VelreVo
{	
	public class TTActivity : Activity
	{	
		LinearLayout main_layout;
		LinearLayout top_Bar;
		/// <summary>
		/// Receives the views that subclasses pass to SetContentView(View).
		/// </summary>
		protected RelativeLayout content_layout;
		LinearLayout bottom_Bar;
		
		TextView CurrentTitle;
		TextView CurrentPrompt;
		
		/// <summary>
		/// Tracks whether bottom_Bar is currently a child of main_layout, so SetBottomBarVisible
		/// never adds or removes it twice.
		/// </summary>
		bool bottomBarVisible = false;
		
		/// <summary>
		/// Sent as the "Return" extra when the back key closes this screen. Example: with
		/// returnCount 2, the parent gets 2 and finishes with 1, the grandparent gets 1 and
		/// finishes with 0, and the screen below it stays open.
		/// </summary>
		protected int returnCount = 0;
		
		protected Dictionary<int, TTMenuButton> MenuButtons;
		protected Dictionary<int, View> BarButtons;
		
		/// <summary>
		/// Gives the highest key in use, or -1 when empty, so that adding 1 yields the next key: 0
		/// for an empty bar, 4 for keys {0, 3}. The appending overloads never reuse gaps below the
		/// highest key.
		/// </summary>
		private int _currBarMax { get { if(BarButtons.Count == 0){ return -1;} else { return BarButtons.Keys.Max(); } } }
		private int _currMenuMax { get { if(MenuButtons.Count == 0){ return -1;} else { return MenuButtons.Keys.Max(); } } }
		
		public View TopBar { get { return top_Bar; } }
		
		public int TotalHeight { get { return main_layout.Height; } }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			
			// OnCreate and OnResume both point the shared helper at this activity, so it refers to
			// the screen that most recently came to the front.
			TTStorageHelper.currentContext = this;
			
			MenuButtons = new Dictionary<int, TTMenuButton>();
			BarButtons = new Dictionary<int, View>(); 
			
			SetContentView (Resource.Layout.universalLayout);
			
			main_layout = FindViewById<LinearLayout>(Resource.Id.universal_layout);       
			// Calls base directly because this class's SetContentView(View) override would add the
			// layout into content_layout, and that field is not yet found at this point.
			base.SetContentView(main_layout);
			
			top_Bar = FindViewById<LinearLayout>(Resource.Id.top_Bar);
			LayoutInflater inflater = (LayoutInflater)GetSystemService (Context.LayoutInflaterService);
            // Inflated with attachToRoot false and then added by hand, so the returned reference
            // is the title view itself, which the two lookups below need.
            var view = (RelativeLayout)inflater.Inflate(Resource.Layout.titlebar,top_Bar, false);
            
            top_Bar.AddView(view);
            
            CurrentTitle = view.FindViewById<TextView>(Resource.Id.title);
            CurrentPrompt = view.FindViewById<TextView>(Resource.Id.prompt);

			content_layout = FindViewById<RelativeLayout>(Resource.Id.content_Frame);
			
			bottom_Bar = FindViewById<LinearLayout>(Resource.Id.bottom_Bar);
			
			// Removed from the layout here, so the bar stays hidden until SetBottomBarVisible(true).
			main_layout.RemoveView(bottom_Bar);
		}
		
		protected override void OnResume ()
		{
			base.OnResume ();
			
			TTStorageHelper.currentContext = this;
		}
		
		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
		    // Handles the back key here rather than by default, so the screen finishes with result
		    // Ok and the parent's OnActivityResult receives returnCount.
		    if (e.KeyCode == Keycode.Back)
		 	{
				Intent returnIntent = new Intent();
				returnIntent.PutExtra("Return", returnCount);
				SetResult(Result.Ok, returnIntent);
				this.Finish();
				return true;
			}
				
			return base.OnKeyDown(keyCode, e);
		}
	
		/// <summary>
		/// Keys the buttons 0, 1, 2 and so on in array order. Add throws if a key is already used,
		/// so this expects an empty menu.
		/// </summary>
		public void SetMenuButtonArray(TTMenuButton[] btn_array){
			int i = 0;
			foreach(TTMenuButton btn in btn_array){
				MenuButtons.Add(i, btn);
				i++;
			}
		}
		
		public void AddButtonToMenu(TTMenuButton _btn){
			// A button that is already in the menu is ignored, whatever its key.
			if(!(MenuButtons.ContainsValue(_btn))){
				MenuButtons.Add(_currMenuMax + 1, _btn);
			}
		}
		
		public void AddButtonToMenu(TTMenuButton _btn, int position){
			if(!(MenuButtons.ContainsValue(_btn))){
				if(!(MenuButtons.ContainsKey(position))){ //currently, this protects against putting a button on top of another
					MenuButtons.Add(position, _btn);
				}
				else {
					// An occupied key pushes the button to the next free key above it: with keys 2
					// and 3 taken, position 2 ends up at 4.
					AddButtonToMenu(_btn, position + 1);
				}
			}
		}
		
		public void RemoveButtonFromMenu (TTMenuButton _btn){
			// ToList copies the matching keys first, because removing from a dictionary while
			// enumerating it throws.
			foreach(int position in (from item in MenuButtons where item.Value == _btn select item.Key).ToList ())
		    {   MenuButtons.Remove (position);
		    }
		}
		
		public void RemoveButtonFromMenu (int position){
			if(MenuButtons.ContainsKey(position))   
		    { 
		    	MenuButtons.Remove (position);	
		    }
		}
		
		public void AddButtonToBottomBar (Button _btn){
			// Each bar overload gives the view a 50 dp height and a weight of 1 or the given
			// weight, so the bar's views share its width by weight.
			_btn.SetHeight(TTConverter.DeviceIndependentToPixel(50, this));
			_btn.LayoutParameters = new LinearLayout.LayoutParams(
              	ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1.0f);
          	
			BarButtons.Add(_currBarMax + 1, _btn);
			RedrawBottomBar();
		}
		
		
		public void AddButtonToBottomBar (Button _btn, int position){
			
			_btn.SetHeight(TTConverter.DeviceIndependentToPixel(50, this));
			_btn.LayoutParameters = new LinearLayout.LayoutParams(
              	ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1.0f);
          
			if(!(BarButtons.ContainsKey(position))){ //currently, this protects against putting a button on top of another
				BarButtons.Add(position, _btn);
			}
			else {
				// Uses the same free-key search as AddButtonToMenu; every level of recursion also
				// redraws the bar.
				AddButtonToBottomBar(_btn, position + 1);
			}
			RedrawBottomBar();
		}
		
		public void AddButtonToBottomBar (Button _btn, float weight){
			
			_btn.SetHeight(TTConverter.DeviceIndependentToPixel(50, this));
			
			_btn.LayoutParameters = new LinearLayout.LayoutParams(
              	ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, weight);
          	
			BarButtons.Add(_currBarMax + 1, _btn);
			RedrawBottomBar();
		}
		
		public void AddButtonToBottomBar (Button _btn, float weight, int position){
			
			_btn.SetHeight(TTConverter.DeviceIndependentToPixel(50, this));
			_btn.LayoutParameters = new LinearLayout.LayoutParams(
              	ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, weight);
          
			if(!(BarButtons.ContainsKey(position))){ //currently, this protects against putting a button on top of another
				BarButtons.Add(position, _btn);
			}
			else {
				AddButtonToBottomBar(_btn, weight, position + 1);
			}
			RedrawBottomBar();
		}
			
		public void RemoveButtonFromBottomBar(Button _btn){
			foreach(int position in (from item in BarButtons where item.Value == _btn select item.Key).ToList ())
		    {   BarButtons.Remove (position);
		    }
		    
		    RedrawBottomBar();
		}
		public void RemoveFromBottomBar(int position){
			if(BarButtons.ContainsKey(position)){ 
				BarButtons.Remove(position);
			 	RedrawBottomBar(); 
			 }
		}
		
		public void AddSpaceToBottomBar(){
			// Adds a transparent weighted view that only takes up room in the bar.
			RelativeLayout layout = new RelativeLayout(this);
			layout.SetBackgroundColor(Android.Graphics.Color.Transparent);
			// Spacers take the next key in BarButtons, so the redraw that follows keeps them.
			layout.LayoutParameters = new LinearLayout.LayoutParams(
              	ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1.0f);
			BarButtons.Add(_currBarMax + 1, layout);
          	RedrawBottomBar();
		}
		
		public void AddSpaceToBottomBar(float weight){
			RelativeLayout layout = new RelativeLayout(this);
			layout.SetBackgroundColor(Android.Graphics.Color.Transparent);
			layout.LayoutParameters = new LinearLayout.LayoutParams(
              	ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, weight);
			BarButtons.Add(_currBarMax + 1, layout);
          	RedrawBottomBar();
		}
		
		/// <summary>
		/// Clears the bar and re-adds views in ascending key order, skipping gaps. For example,
		/// keys {0, 2, 5} show three views in that order.
		/// </summary>
		private void RedrawBottomBar(){
			bottom_Bar.RemoveAllViews();
			for(int i = 0; i <= _currBarMax; i ++){
				if(BarButtons.ContainsKey(i)){
					bottom_Bar.AddView(BarButtons[i]);
				}
			}
		}
		
		/// <summary>
		/// Applies to every view in BarButtons, spacers included. The bar's visibility stays as it
		/// is.
		/// </summary>
		protected void SetBottomBarEnabled(bool enabled){
			foreach(KeyValuePair<int, View> btn in BarButtons)
			{
				btn.Value.Clickable = enabled;
				btn.Value.Enabled = enabled;
			}
		}
		
		protected void SetBottomBarVisible(bool visible){
			if(visible && !bottomBarVisible) {
				// Appends the bar after main_layout's other children.
				main_layout.AddView(bottom_Bar);
				bottomBarVisible = true;
			}
			else if(!visible && bottomBarVisible) {
				main_layout.RemoveView(bottom_Bar);
				bottomBarVisible = false;
			}
		}
	
		/// <summary>
		/// Only the View overload is redirected into content_layout. This overload and the
		/// LayoutParams one replace the whole window content through base.
		/// </summary>
		public override void SetContentView (int layoutResID) {
			base.SetContentView(layoutResID);
		}
		
		public override void SetContentView (View view) {
			content_layout.AddView(view);
		}
		
		public override void SetContentView (View view, ViewGroup.LayoutParams @params) {
			base.SetContentView(view, @params);
		}
		
		/// <summary>
		/// Sets the activity's own Title as well as the text of the custom title bar.
		/// </summary>
		public void SetTitle(string title){
			this.Title = title;
			CurrentTitle.SetText(title, TextView.BufferType.Normal);
		}
		
		public void SetPrompt(string prompt){
			
			// Only the change from no prompt to a prompt adds the AlignParentTop rule to the
			// title. The rule stays on the title when the prompt is later cleared.
			if(!(prompt == "" || prompt == null)){
				if(CurrentPrompt.Text == "" || CurrentPrompt.Text == null) {
					CurrentTitle.Measure(0,0);
					RelativeLayout.LayoutParams titleParams = (RelativeLayout.LayoutParams)CurrentTitle.LayoutParameters;
					titleParams.AddRule(LayoutRules.AlignParentTop);
					CurrentTitle.LayoutParameters = titleParams;				

					CurrentPrompt.Text = prompt;
				} else {
					CurrentPrompt.Text = prompt;
				}
	   
	   	}else {
			CurrentPrompt.Text = prompt;
		}
	}
		
		
		
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data){
			base.OnActivityResult(requestCode, resultCode, data);
			if(data != null)
			{
				// A missing extra counts as 0, so such a result never closes this screen.
				// requestCode and resultCode are not checked.
				int i = data.GetIntExtra("Return", 0);
				if(i > 0) {
					Intent returnIntent = new Intent();
					returnIntent.PutExtra("Return", i - 1);
					SetResult(Result.Ok, returnIntent);		
					this.Finish();
				}
			}
		}
		
		public override bool OnPrepareOptionsMenu(IMenu menu)
        {	
        	// Android calls this before each display of the menu, so clearing it and adding the
        	// items again keeps it in step with MenuButtons.
        	menu.Clear();
        	
        	if(MenuButtons != null)
			{
        		bool items = false;
	        	int i = 0;
	        	while(i <= _currMenuMax)
	        	{
	        		if(MenuButtons.ContainsKey(i))
	        		{
	        			TTMenuButton button = MenuButtons[i];
	        			// Uses the key as both the item id and the order, which
	        			// OnOptionsItemSelected relies on to find the button again.
	        			var menuItem = menu.Add(0, i, i, button.Label);
		         		if(button.ImageResource > 0) {
		         			menuItem.SetIcon(button.ImageResource);
		         		}
		         		items = true;
		         	}
		         	i++;
	         	}
	         	// Returns false when no key holds a button, which keeps Android from showing an
	         	// empty menu.
	         	return items;
         	}
         	return false;
        }

		public override bool OnOptionsItemSelected (IMenuItem item) {
			// Item ids are MenuButtons keys, as set in OnPrepareOptionsMenu.
			TTMenuButton button = MenuButtons[item.ItemId];
			button.Clicked(item, new EventArgs());
			return true;
		}
		
		protected void StartActivity (Intent intent, bool result)
		{
			// Uses request code 0 for every start; OnActivityResult ignores it and reads only the
			// Return count.
			if (result)
				StartActivityForResult (intent, 0);
			else
				StartActivity (intent);
		}
	}
}
