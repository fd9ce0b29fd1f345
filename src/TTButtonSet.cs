/*
 * A horizontal layout that shows a vertical column of full-width buttons, one per TTAdapterData
 * entry, between two empty spacers. Weights of 1, 18 and 1 give the column 18/20, or 90%, of the
 * width and leave 5% on each side. Each button takes its label, optional left icon, click handler
 * and top margin from its entry. The list is held by reference: SetAdapterData only stores it, and
 * Redraw tears down and rebuilds every view from it, so callers set the data and then redraw.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content.Res;

namespace VelreVo
{
    public class TTButtonSet : LinearLayout
    {
        #region ctor

        public TTButtonSet(Context context) :
            base(context)
        {
            this.Initialize();
        }

        public TTButtonSet(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            this.Initialize();
        }

        /// <summary>
        /// _data is assigned before Initialize, so only this constructor builds buttons at
        /// construction; the other two leave the layout empty until data is set and Redraw runs.
        /// </summary>
        public TTButtonSet(Context context, List<TTAdapterData> _data) :
            base(context)
        {
            this._data = _data;
            this.Initialize();
        }
        #endregion

        #region properties

        /// <summary>
        /// Needs _data to be set; with the first two constructors and no SetAdapterData call it is
        /// null.
        /// </summary>
        public int Count
        {
            get
            {
                return _data.Count;
            }
        }

        /// <summary>
        /// Sums, for each entry, the 60 dp button height plus its top margin, each converted to
        /// pixels, so two entries with margin 1 give px(60)+px(1) twice. Reading it also calls
        /// Redraw, which rebuilds every view. Returns 0 when there is no data.
        /// </summary>
        public int ButtonHeightPx
        {
            get
            {
                int _totalHeight = 0;
   
                 if (_data != null)
                 {
                     this.Redraw();
                     foreach (TTAdapterData _adapterData in _data)
                     {
                         _totalHeight += TTConverter.DeviceIndependentToPixel(60, this.Context);
                         _totalHeight += TTConverter.DeviceIndependentToPixel(_adapterData.Margin, this.Context);
                     }
                 }
                 return _totalHeight;
            }
        }

        #endregion

        #region public members

        public List<TTAdapterData> GetAdapterData()
        {
            return this._data;
        }

        /// <summary>
        /// Stores the reference only, and nothing is drawn until Redraw; a later Clear empties this
        /// same list.
        /// </summary>
        public void SetAdapterData(List<TTAdapterData> data)
        {
            this._data = data;
        }

        #endregion

        #region private members

        private void Initialize()
        {
            // Created before the data check, so Redraw can always iterate over it and clear it.
            _buttons = new List<Button>();

            buttonView = new LinearLayout(this.Context);
            buttonView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
            this.SetBackgroundColor(Color.Transparent);
            buttonView.SetBackgroundColor(Color.Transparent);
            buttonView.Orientation = Orientation.Vertical;
            this.Orientation = Orientation.Horizontal;

            if (_data != null)
            {
                foreach (TTAdapterData data in _data)
                {
                    Button btn = new Button(this.Context);
                    btn.Text = data.Label;
                    btn.SetBackgroundResource(Resource.Drawable.button_background);
                    btn.SetHeight(TTConverter.DeviceIndependentToPixel(60, Context));
                    btn.SetTextSize(ComplexUnitType.Sp, 18);

                    // An ImageResource of 0 or less means no icon.
                    if (data.ImageResource > 0)
                    {
                        Drawable d = this.Context.Resources.GetDrawable(data.ImageResource);
                        // The cast requires the resource to be a bitmap drawable; any other
                        // drawable type throws InvalidCastException.
                        Bitmap bitmap = ((BitmapDrawable)d).Bitmap;
                        // The bitmap is scaled to a 60 dp square, but SetCompoundDrawables draws
                        // with the bounds set next, so the icon shows at 40 dp.
                        Drawable newImage = new BitmapDrawable(Bitmap.CreateScaledBitmap(bitmap, TTConverter.DeviceIndependentToPixel(60, Context),
                                                                TTConverter.DeviceIndependentToPixel(60, Context), true));
                        newImage.SetBounds(0, 0, TTConverter.DeviceIndependentToPixel(40,Context), 
                                                   TTConverter.DeviceIndependentToPixel(40, Context));
                        btn.SetCompoundDrawables(newImage, null, null, null);
                    }

                    if (data.Clicked != null)
                    {
                        btn.Click += data.Clicked.Invoke;
                    }

                    LinearLayout.LayoutParams lay = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
                    // Each entry's Margin becomes a top margin in pixels, which ButtonHeightPx
                    // also counts.
                    lay.SetMargins(0, TTConverter.DeviceIndependentToPixel(data.Margin, Context), 0, 0);
                    btn.LayoutParameters = lay;

                    _buttons.Add(btn);

                    // Row is used as the insertion index in the column, so it must not exceed the
                    // number of buttons already added; rows consecutive from 0 keep the list
                    // order.
                    buttonView.AddView(btn, data.Row);
                }

                // Adding a view to center the buttons horizontally by proportioning the space.
                RelativeLayout topView = new RelativeLayout(this.Context);
                // Zero width with weight 1, so the weights share the whole width. The same params
                // object is reused for the bottom spacer, giving equal side margins.
                LinearLayout.LayoutParams _layoutParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.FillParent);
                _layoutParam.Weight = 1.0f;
                topView.LayoutParameters = _layoutParam;
                this.AddView(topView);

                LinearLayout.LayoutParams _buttonsParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.FillParent);
                _buttonsParam.Weight = 18.0f;
                buttonView.LayoutParameters = _buttonsParam;
                this.AddView(buttonView);

                RelativeLayout bottomView = new RelativeLayout(this.Context);
                bottomView.LayoutParameters = _layoutParam;
                this.AddView(bottomView);
            }
        }
        #endregion

        #region public members

        /// <summary>
        /// Empties the held list itself, which is the caller's list, then redraws to an empty
        /// layout. Does nothing when no list was set.
        /// </summary>
        public void Clear()
        {
            if (_data != null)
            {
                _data.Clear();
                this.Redraw();
            }
        }

        public void Redraw()
        {
            // Removes the spacers and the column from this layout, then takes the old buttons out
            // of the column so it can be re-added empty.
            this.RemoveAllViews();

            foreach (Button btn in _buttons)
            {
                buttonView.RemoveView(btn);
            }
            _buttons.Clear();
            if (_data != null)
            {
                // Repeats the same construction as Initialize from scratch for every entry.
                foreach (TTAdapterData data in _data)
                {
                    Button btn = new Button(this.Context);
                    btn.Text = data.Label;
                    btn.SetBackgroundResource(Resource.Drawable.button_background);
                    btn.SetHeight(TTConverter.DeviceIndependentToPixel(60, Context));
                    btn.SetTextSize(ComplexUnitType.Sp, 18);

                    if (data.ImageResource > 0)
                    {
                        Drawable d = this.Context.Resources.GetDrawable(data.ImageResource);
                        Bitmap bitmap = ((BitmapDrawable)d).Bitmap;
                        Drawable newImage = new BitmapDrawable(Bitmap.CreateScaledBitmap(bitmap, TTConverter.DeviceIndependentToPixel(60, Context),
                                                                TTConverter.DeviceIndependentToPixel(60, Context), true));
                        newImage.SetBounds(0, 0, TTConverter.DeviceIndependentToPixel(40, Context),
                                                    TTConverter.DeviceIndependentToPixel(40, Context));
                        btn.SetCompoundDrawables(newImage, null, null, null);
                    }

                    if (data.Clicked != null)
                    {
                        btn.Click += data.Clicked.Invoke;
                    }

                    LinearLayout.LayoutParams lay = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.FillParent, ViewGroup.LayoutParams.WrapContent);
                    lay.SetMargins(0, TTConverter.DeviceIndependentToPixel(data.Margin, Context), 0, 0);
                    btn.LayoutParameters = lay;

                    _buttons.Add(btn);

                    buttonView.AddView(btn, data.Row);
                }

                RelativeLayout topView = new RelativeLayout(this.Context);
                LinearLayout.LayoutParams _layoutParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.FillParent);
                _layoutParam.Weight = 1.0f;
                topView.LayoutParameters = _layoutParam;
                this.AddView(topView);

                // The column's weighted params are reassigned on every redraw, replacing the
                // fill-width params set when it was created.
                LinearLayout.LayoutParams _buttonsParam = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.FillParent);
                _buttonsParam.Weight = 18.0f;
                buttonView.LayoutParameters = _buttonsParam;
                this.AddView(buttonView);

                RelativeLayout bottomView = new RelativeLayout(this.Context);
                // The top spacer's params object is shared here too, so both spacers stay equal.
                bottomView.LayoutParameters = _layoutParam;
                this.AddView(bottomView);
            }
        }
        #endregion

        #region private vars

        private List<TTAdapterData> _data;
        /// <summary>
        /// Buttons currently in buttonView, kept so Redraw can remove them.
        /// </summary>
        private List<Button> _buttons;

        /// <summary>
        /// Vertical column holding the buttons; created once and re-added to this layout on every
        /// redraw.
        /// </summary>
        private LinearLayout buttonView;

        #endregion
    }
}
