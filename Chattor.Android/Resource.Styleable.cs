/*
 * Adds to the partial Resource.Styleable class one public static int array field for each listed
 * styleable name, such as ActionBar or TextInputLayout, so code that assigns or indexes these
 * members compiles.
 */
namespace Chattor.Droid
{
	// The Styleable arrays that Resource.designer.cs fills; aapt would declare them.
	public partial class Resource
	{
		public partial class Styleable
		{
			/// <summary>
			/// None has an initializer, so each array is null until assigned and indexing it
			/// earlier throws NullReferenceException; being static and mutable, an array once
			/// assigned is shared by every reader in the process.
			/// </summary>
			public static int[] ActionBar, ActionBarLayout, ActionMenuItemView, ActionMenuView, ActionMode, ActivityChooserView, AlertDialog,
				AnimatedStateListDrawableCompat, AnimatedStateListDrawableItem, AnimatedStateListDrawableTransition,
				AppBarLayout, AppBarLayoutStates, AppBarLayout_Layout, AppCompatImageView, AppCompatSeekBar, AppCompatTextHelper,
				AppCompatTextView, AppCompatTheme, BottomAppBar, BottomNavigationView, BottomSheetBehavior_Layout, ButtonBarLayout,
				CardView, Chip, ChipGroup, CollapsingToolbarLayout, CollapsingToolbarLayout_Layout, ColorStateListItem,
				CompoundButton, CoordinatorLayout, CoordinatorLayout_Layout, DesignTheme, DrawerArrowToggle, FloatingActionButton,
				FloatingActionButton_Behavior_Layout, FlowLayout, FontFamily, FontFamilyFont, ForegroundLinearLayout,
				GradientColor, GradientColorItem, ItemsViewRendererTheme, LinearLayoutCompat, LinearLayoutCompat_Layout,
				ListPopupWindow, LoadingImageView, MaterialButton, MaterialCardView, MaterialComponentsTheme, MediaRouteButton,
				MenuGroup, MenuItem, MenuView, NavigationView, PopupWindow, PopupWindowBackgroundState, ProgressWheel,
				RecycleListView, RecyclerView, ScrimInsetsFrameLayout, ScrollingViewBehavior_Layout, SearchView, SignInButton,
				Snackbar, SnackbarLayout, Spinner, StateListDrawable, StateListDrawableItem, SwitchCompat, TabItem, TabLayout,
				TextAppearance, TextInputLayout, ThemeEnforcement, Toolbar, View, ViewBackgroundHelper, ViewStubCompat;
		}
	}
}
