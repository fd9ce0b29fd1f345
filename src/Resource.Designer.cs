#pragma warning disable 1591

namespace VelreVo {
	
	
	/// <summary>
	///  Fallback resource id helper class.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		/// <summary>
		///  Animation resources.
		/// </summary>
		public class Animation {
			
			// aapt resource value: 0x7f0a0000
			public const int add_element = 2131361792;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		/// <summary>
		///  Animator resources.
		/// </summary>
		public class Animator {
			
			// aapt resource value: 0x7f040000
			public const int slide_top_down = 2130968576;
			
			static Animator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animator() {
			}
		}
		
		/// <summary>
		///  Attributes resources.
		/// </summary>
		public class Attribute {
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		/// <summary>
		///  Colour resources.
		/// </summary>
		public class Color {
			
			// aapt resource value: 0x7f060001
			public const int black = 2131099649;
			
			// aapt resource value: 0x7f060003
			public const int darkgrey = 2131099651;
			
			// aapt resource value: 0x7f060004
			public const int green = 2131099652;
			
			// aapt resource value: 0x7f060002
			public const int grey = 2131099650;
			
			// aapt resource value: 0x7f060006
			public const int lightfade_red = 2131099654;
			
			// aapt resource value: 0x7f060005
			public const int transparent_grey = 2131099653;
			
			// aapt resource value: 0x7f060007
			public const int ttblue = 2131099655;
			
			// aapt resource value: 0x7f060000
			public const int white = 2131099648;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		/// <summary>
		///  Drawable resources.
		/// </summary>
		public class Drawable {
			
			// aapt resource value: 0x7f020015
			public const int action_settings = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int background = 2130837526;
			
			// aapt resource value: 0x7f020000
			public const int booking_icon = 2130837504;
			
			// aapt resource value: 0x7f020017
			public const int button_background = 2130837527;
			
			// aapt resource value: 0x7f020001
			public const int button_shape_normal = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int button_shape_pressed = 2130837506;
			
			// aapt resource value: 0x7f020018
			public const int cal = 2130837528;
			
			// aapt resource value: 0x7f020003
			public const int calendar_icon = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int check = 2130837508;
			
			// aapt resource value: 0x7f020019
			public const int checkbox_empty = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int checkbox_full = 2130837530;
			
			// aapt resource value: 0x7f020005
			public const int clock_icon = 2130837509;
			
			// aapt resource value: 0x7f02001b
			public const int clocks = 2130837531;
			
			// aapt resource value: 0x7f020006
			public const int default_button_style = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int expand_info = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int gear = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int header_bg = 2130837513;
			
			// aapt resource value: 0x7f02001c
			public const int ic_menu_logon = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int ic_next = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int ic_previous = 2130837534;
			
			// aapt resource value: 0x7f02000a
			public const int Icon = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int leave_icon = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int login_icon = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int main_bg = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int navigate_left = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int navigate_right = 2130837519;
			
			// aapt resource value: 0x7f02001f
			public const int next = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int prev = 2130837536;
			
			// aapt resource value: 0x7f020010
			public const int refresh = 2130837520;
			
			// aapt resource value: 0x7f020021
			public const int request = 2130837537;
			
			// aapt resource value: 0x7f020011
			public const int signin_icon = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int signoff_icon = 2130837522;
			
			// aapt resource value: 0x7f020022
			public const int timekeeping_check_in_large = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int timekeeping_check_out_large = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int timekeeping_events_large = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int timekeeping_hour_large = 2130837541;
			
			// aapt resource value: 0x7f020013
			public const int tt_logo = 2130837523;
			
			// aapt resource value: 0x7f020026
			public const int TTIcon_navarrow = 2130837542;
			
			// aapt resource value: 0x7f020014
			public const int uncheck = 2130837524;
			
			// aapt resource value: 0x7f020027
			public const int walk1 = 2130837543;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		/// <summary>
		///  Resource id's.
		/// </summary>
		public class Id {
			
			// aapt resource value: 0x7f09000d
			public const int ActLabel = 2131296269;
			
			// aapt resource value: 0x7f09000a
			public const int ActTextLabel = 2131296266;
			
			// aapt resource value: 0x7f090004
			public const int AppointmentItemLayout = 2131296260;
			
			// aapt resource value: 0x7f090009
			public const int BookingItemLayout = 2131296265;
			
			// aapt resource value: 0x7f09001c
			public const int BottomBar = 2131296284;
			
			// aapt resource value: 0x7f09001b
			public const int ContentLayout = 2131296283;
			
			// aapt resource value: 0x7f09000f
			public const int CustLabel = 2131296271;
			
			// aapt resource value: 0x7f09000c
			public const int CustTextLabel = 2131296268;
			
			// aapt resource value: 0x7f090008
			public const int DescLabel = 2131296264;
			
			// aapt resource value: 0x7f090005
			public const int EmpLabel = 2131296261;
			
			// aapt resource value: 0x7f090006
			public const int FromTimeLabel = 2131296262;
			
			// aapt resource value: 0x7f090019
			public const int MainLayout = 2131296281;
			
			// aapt resource value: 0x7f09000e
			public const int PrjLabel = 2131296270;
			
			// aapt resource value: 0x7f09000b
			public const int PrjTextLabel = 2131296267;
			
			// aapt resource value: 0x7f090013
			public const int PromptBarField = 2131296275;
			
			// aapt resource value: 0x7f09002e
			public const int TTCellViewAccessory = 2131296302;
			
			// aapt resource value: 0x7f09002f
			public const int TTCellViewIcon = 2131296303;
			
			// aapt resource value: 0x7f090030
			public const int TTCellViewTitle = 2131296304;
			
			// aapt resource value: 0x7f090031
			public const int TTCellViewValue = 2131296305;
			
			// aapt resource value: 0x7f090032
			public const int TTPartCheckBoxPicker = 2131296306;
			
			// aapt resource value: 0x7f090010
			public const int TimeLabel = 2131296272;
			
			// aapt resource value: 0x7f090012
			public const int TitleBarField = 2131296274;
			
			// aapt resource value: 0x7f090011
			public const int TitleBarLayout = 2131296273;
			
			// aapt resource value: 0x7f090007
			public const int ToTimeLabel = 2131296263;
			
			// aapt resource value: 0x7f09001a
			public const int TopBar = 2131296282;
			
			// aapt resource value: 0x7f090017
			public const int accessoryField = 2131296279;
			
			// aapt resource value: 0x7f09001e
			public const int activityItem = 2131296286;
			
			// aapt resource value: 0x7f09001f
			public const int bottom_Bar = 2131296287;
			
			// aapt resource value: 0x7f090020
			public const int content_Frame = 2131296288;
			
			// aapt resource value: 0x7f090021
			public const int customerItem = 2131296289;
			
			// aapt resource value: 0x7f090022
			public const int description = 2131296290;
			
			// aapt resource value: 0x7f090023
			public const int empName = 2131296291;
			
			// aapt resource value: 0x7f090024
			public const int fromTime = 2131296292;
			
			// aapt resource value: 0x7f090014
			public const int imageView = 2131296276;
			
			// aapt resource value: 0x7f090025
			public const int inputPassword = 2131296293;
			
			// aapt resource value: 0x7f090026
			public const int inputUsername = 2131296294;
			
			// aapt resource value: 0x7f090015
			public const int labelField = 2131296277;
			
			// aapt resource value: 0x7f090018
			public const int list_header_title = 2131296280;
			
			// aapt resource value: 0x7f090003
			public const int password_edit = 2131296259;
			
			// aapt resource value: 0x7f090002
			public const int password_view = 2131296258;
			
			// aapt resource value: 0x7f090027
			public const int projectItem = 2131296295;
			
			// aapt resource value: 0x7f090028
			public const int prompt = 2131296296;
			
			// aapt resource value: 0x7f09001d
			public const int selectCheckBox = 2131296285;
			
			// aapt resource value: 0x7f090029
			public const int text = 2131296297;
			
			// aapt resource value: 0x7f09002a
			public const int timeItem = 2131296298;
			
			// aapt resource value: 0x7f09002b
			public const int title = 2131296299;
			
			// aapt resource value: 0x7f09002d
			public const int toTime = 2131296301;
			
			// aapt resource value: 0x7f09002c
			public const int top_Bar = 2131296300;
			
			// aapt resource value: 0x7f090033
			public const int universal_layout = 2131296307;
			
			// aapt resource value: 0x7f090001
			public const int username_edit = 2131296257;
			
			// aapt resource value: 0x7f090000
			public const int username_view = 2131296256;
			
			// aapt resource value: 0x7f090016
			public const int valueField = 2131296278;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		/// <summary>
		///  Layout resources.
		/// </summary>
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public const int alert_dialog_text_entry = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int appoint_list_layout = 2130903041;
			
			// aapt resource value: 0x7f03000e
			public const int AppointmentListItem = 2130903054;
			
			// aapt resource value: 0x7f030002
			public const int booking_list_layout = 2130903042;
			
			// aapt resource value: 0x7f03000f
			public const int CellTTListPartHeader = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int CellViewTTPropertyCell = 2130903056;
			
			// aapt resource value: 0x7f030003
			public const int custom_title = 2130903043;
			
			// aapt resource value: 0x7f030011
			public const int customListItem = 2130903057;
			
			// aapt resource value: 0x7f030004
			public const int datatable_list_item = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int datatable_list_item_wrap = 2130903045;
			
			// aapt resource value: 0x7f030012
			public const int element_list_booking = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int element_list_booking_empty = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int element_list_header = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int element_list_row_simple = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int emp_listitem = 2130903062;
			
			// aapt resource value: 0x7f030006
			public const int infotable_list_item = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int infotable_list_item_wrap = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int list_item = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int list_item_wrap = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int ListHeader = 2130903050;
			
			// aapt resource value: 0x7f030017
			public const int Login_settings_listitem = 2130903063;
			
			// aapt resource value: 0x7f03000b
			public const int main_layout = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int multi_list_item = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int multi_list_item_wrap = 2130903053;
			
			// aapt resource value: 0x7f030018
			public const int NestedList = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int TextView = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int titlebar = 2130903066;
			
			// aapt resource value: 0x7f03001c
			public const int tt_username_password_box = 2130903068;
			
			// aapt resource value: 0x7f03001b
			public const int TTSettingListRow_v2 = 2130903067;
			
			// aapt resource value: 0x7f03001d
			public const int universalLayout = 2130903069;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}

		/// <summary>
		///  Raw resources.
		/// </summary>
		public class Raw {
			
			// aapt resource value: 0x7f050000
			public const int gestures = 2131034112;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}

		/// <summary>
		///  String resources.
		/// </summary>
		public class String {
			
			// aapt resource value: 0x7f080000
			public const int ApplicationName = 2131230720;
			
			// aapt resource value: 0x7f080075
			public const int accoStatus_Label = 2131230837;
			
			// aapt resource value: 0x7f08008f
			public const int accomoWeek_ERROR = 2131230863;
			
			// aapt resource value: 0x7f080029
			public const int activity_Label = 2131230761;
			
			// aapt resource value: 0x7f08000c
			public const int add_Label = 2131230732;
			
			// aapt resource value: 0x7f08003f
			public const int allDay1_Label = 2131230783;
			
			// aapt resource value: 0x7f080040
			public const int allDay2_Label = 2131230784;
			
			// aapt resource value: 0x7f08003a
			public const int appointDetail_Label = 2131230778;
			
			// aapt resource value: 0x7f080018
			public const int appointment_Label = 2131230744;
			
			// aapt resource value: 0x7f080003
			public const int back_Label = 2131230723;
			
			// aapt resource value: 0x7f080092
			public const int balanceLoad_ERROR = 2131230866;
			
			// aapt resource value: 0x7f08001a
			public const int bookHour_Label = 2131230746;
			
			// aapt resource value: 0x7f080083
			public const int bookToast_SUCCESS = 2131230851;
			
			// aapt resource value: 0x7f080033
			public const int book_Label = 2131230771;
			
			// aapt resource value: 0x7f08001b
			public const int bookingList_Label = 2131230747;
			
			// aapt resource value: 0x7f080095
			public const int booking_INDICATOR = 2131230869;
			
			// aapt resource value: 0x7f080004
			public const int cancel_Label = 2131230724;
			
			// aapt resource value: 0x7f080087
			public const int connectionSettings_SUCCESS = 2131230855;
			
			// aapt resource value: 0x7f08004c
			public const int custDetailAddress_Label = 2131230796;
			
			// aapt resource value: 0x7f08004e
			public const int custDetailMail_Label = 2131230798;
			
			// aapt resource value: 0x7f08004b
			public const int custDetailName_Label = 2131230795;
			
			// aapt resource value: 0x7f08004d
			public const int custDetailPhone_Label = 2131230797;
			
			// aapt resource value: 0x7f08004a
			public const int custDetail_Label = 2131230794;
			
			// aapt resource value: 0x7f08002b
			public const int cust_Label = 2131230763;
			
			// aapt resource value: 0x7f08002c
			public const int date_Label = 2131230764;
			
			// aapt resource value: 0x7f08003c
			public const int delSel_Label = 2131230780;
			
			// aapt resource value: 0x7f08007f
			public const int deleteBook_CONFIRM = 2131230847;
			
			// aapt resource value: 0x7f08007b
			public const int delete_CONFIRM = 2131230843;
			
			// aapt resource value: 0x7f08009c
			public const int delete_INDICATOR = 2131230876;
			
			// aapt resource value: 0x7f080005
			public const int delete_Label = 2131230725;
			
			// aapt resource value: 0x7f080039
			public const int deselectAll_Label = 2131230777;
			
			// aapt resource value: 0x7f080042
			public const int detailAct_Label = 2131230786;
			
			// aapt resource value: 0x7f080049
			public const int detailBook_Label = 2131230793;
			
			// aapt resource value: 0x7f080044
			public const int detailCust_Label = 2131230788;
			
			// aapt resource value: 0x7f080045
			public const int detailDate_Label = 2131230789;
			
			// aapt resource value: 0x7f080048
			public const int detailInfo_Label = 2131230792;
			
			// aapt resource value: 0x7f080047
			public const int detailLoc_Label = 2131230791;
			
			// aapt resource value: 0x7f080043
			public const int detailPrj_Label = 2131230787;
			
			// aapt resource value: 0x7f080041
			public const int detailSubj_Label = 2131230785;
			
			// aapt resource value: 0x7f080046
			public const int detailTime_Label = 2131230790;
			
			// aapt resource value: 0x7f080007
			public const int done_Label = 2131230727;
			
			// aapt resource value: 0x7f080071
			public const int editStatusChange_Label = 2131230833;
			
			// aapt resource value: 0x7f080072
			public const int editingStatus_Label = 2131230834;
			
			// aapt resource value: 0x7f080023
			public const int empColor_Label = 2131230755;
			
			// aapt resource value: 0x7f08008e
			public const int emptyWeek_ERROR = 2131230862;
			
			// aapt resource value: 0x7f080070
			public const int enteredStatusChange_Label = 2131230832;
			
			// aapt resource value: 0x7f080073
			public const int enteredStatus_Label = 2131230835;
			
			// aapt resource value: 0x7f080031
			public const int factHours_Label = 2131230769;
			
			// aapt resource value: 0x7f080011
			public const int filterHint_Label = 2131230737;
			
			// aapt resource value: 0x7f080028
			public const int firstSetup_MESSAGE = 2131230760;
			
			// aapt resource value: 0x7f08005a
			public const int friday = 2131230810;
			
			// aapt resource value: 0x7f080053
			public const int friday_short = 2131230803;
			
			// aapt resource value: 0x7f080061
			public const int fromDate_Label = 2131230817;
			
			// aapt resource value: 0x7f08002f
			public const int fromTime_Label = 2131230767;
			
			// aapt resource value: 0x7f08000d
			public const int fullList_Label = 2131230733;
			
			// aapt resource value: 0x7f080074
			public const int handledStatus_Label = 2131230836;
			
			// aapt resource value: 0x7f08002d
			public const int hours_Label = 2131230765;
			
			// aapt resource value: 0x7f08008a
			public const int incompleteForm_ERROR = 2131230858;
			
			// aapt resource value: 0x7f080032
			public const int info_Label = 2131230770;
			
			// aapt resource value: 0x7f080080
			public const int leaveEmailSend_CONFIRM = 2131230848;
			
			// aapt resource value: 0x7f080064
			public const int leaveInfo_Label = 2131230820;
			
			// aapt resource value: 0x7f08005e
			public const int leaveReqConfirm_Label = 2131230814;
			
			// aapt resource value: 0x7f080086
			public const int leaveReqToast_SUCCESS = 2131230854;
			
			// aapt resource value: 0x7f08005d
			public const int leaveReq_Label = 2131230813;
			
			// aapt resource value: 0x7f080017
			public const int leave_Label = 2131230743;
			
			// aapt resource value: 0x7f080060
			public const int leavemethod_Label = 2131230816;
			
			// aapt resource value: 0x7f08005f
			public const int leavetype_Label = 2131230815;
			
			// aapt resource value: 0x7f08000e
			public const int lists_Label = 2131230734;
			
			// aapt resource value: 0x7f08003d
			public const int loadSel_Label = 2131230781;
			
			// aapt resource value: 0x7f080094
			public const int logOn_INDICATOR = 2131230868;
			
			// aapt resource value: 0x7f080012
			public const int login_Label = 2131230738;
			
			// aapt resource value: 0x7f080013
			public const int logout_Label = 2131230739;
			
			// aapt resource value: 0x7f080002
			public const int long_Label = 2131230722;
			
			// aapt resource value: 0x7f080082
			public const int mailLeaveSubject_Text = 2131230850;
			
			// aapt resource value: 0x7f08006a
			public const int methodBalance_Label = 2131230826;
			
			// aapt resource value: 0x7f080066
			public const int methodDays_Label = 2131230822;
			
			// aapt resource value: 0x7f080067
			public const int methodFrom_Label = 2131230823;
			
			// aapt resource value: 0x7f080069
			public const int methodHours_Label = 2131230825;
			
			// aapt resource value: 0x7f080065
			public const int methodPercent_Label = 2131230821;
			
			// aapt resource value: 0x7f080068
			public const int methodTo_Label = 2131230824;
			
			// aapt resource value: 0x7f080090
			public const int missingData_ERROR = 2131230864;
			
			// aapt resource value: 0x7f080056
			public const int monday = 2131230806;
			
			// aapt resource value: 0x7f08004f
			public const int monday_short = 2131230799;
			
			// aapt resource value: 0x7f08000b
			public const int more_Label = 2131230731;
			
			// aapt resource value: 0x7f08006e
			public const int moveRowDown_Label = 2131230830;
			
			// aapt resource value: 0x7f08006d
			public const int moveRowUp_Label = 2131230829;
			
			// aapt resource value: 0x7f08007e
			public const int moveRow_CONFIRM = 2131230846;
			
			// aapt resource value: 0x7f080034
			public const int myAppointment_Label = 2131230772;
			
			// aapt resource value: 0x7f080077
			public const int newStatus_Label = 2131230839;
			
			// aapt resource value: 0x7f080037
			public const int nextWeek_Label = 2131230775;
			
			// aapt resource value: 0x7f08008b
			public const int noEmpSelect_ERROR = 2131230859;
			
			// aapt resource value: 0x7f080081
			public const int noLogin_MESSAGE = 2131230849;
			
			// aapt resource value: 0x7f08008c
			public const int noMaps_ERROR = 2131230860;
			
			// aapt resource value: 0x7f080009
			public const int no_Label = 2131230729;
			
			// aapt resource value: 0x7f080063
			public const int optional_Label = 2131230819;
			
			// aapt resource value: 0x7f080035
			public const int otherEmp_Label = 2131230773;
			
			// aapt resource value: 0x7f080078
			public const int otherStatus_Label = 2131230840;
			
			// aapt resource value: 0x7f08001f
			public const int password_Label = 2131230751;
			
			// aapt resource value: 0x7f080036
			public const int prevWeek_Label = 2131230774;
			
			// aapt resource value: 0x7f08002a
			public const int project_Label = 2131230762;
			
			// aapt resource value: 0x7f080014
			public const int refresh_Label = 2131230740;
			
			// aapt resource value: 0x7f080076
			public const int rejectStatus_Label = 2131230838;
			
			// aapt resource value: 0x7f08009d
			public const int requestBalance_INDICATOR = 2131230877;
			
			// aapt resource value: 0x7f08009a
			public const int request_INDICATOR = 2131230874;
			
			// aapt resource value: 0x7f080098
			public const int retrieve_INDICATOR = 2131230872;
			
			// aapt resource value: 0x7f08006f
			public const int ruleSelect_Label = 2131230831;
			
			// aapt resource value: 0x7f08005b
			public const int saturday = 2131230811;
			
			// aapt resource value: 0x7f080054
			public const int saturday_short = 2131230804;
			
			// aapt resource value: 0x7f08003b
			public const int saveSel_Label = 2131230779;
			
			// aapt resource value: 0x7f080006
			public const int save_Label = 2131230726;
			
			// aapt resource value: 0x7f080010
			public const int searchHint_Label = 2131230736;
			
			// aapt resource value: 0x7f080099
			public const int search_INDICATOR = 2131230873;
			
			// aapt resource value: 0x7f08000f
			public const int search_Label = 2131230735;
			
			// aapt resource value: 0x7f080038
			public const int selectAll_Label = 2131230776;
			
			// aapt resource value: 0x7f08003e
			public const int selection_Label = 2131230782;
			
			// aapt resource value: 0x7f080089
			public const int serverIncomplete_ERROR = 2131230857;
			
			// aapt resource value: 0x7f080025
			public const int serverSec_Label = 2131230757;
			
			// aapt resource value: 0x7f08008d
			public const int serverSupport_ERROR = 2131230861;
			
			// aapt resource value: 0x7f080020
			public const int server_Label = 2131230752;
			
			// aapt resource value: 0x7f080091
			public const int serviceNotFound_ERROR = 2131230865;
			
			// aapt resource value: 0x7f080088
			public const int setLorbeZoAccount_ERROR = 2131230856;
			
			// aapt resource value: 0x7f080019
			public const int setting_Label = 2131230745;
			
			// aapt resource value: 0x7f080001
			public const int short_Label = 2131230721;
			
			// aapt resource value: 0x7f08000a
			public const int show_Label = 2131230730;
			
			// aapt resource value: 0x7f080084
			public const int signInToast_SUCCESS = 2131230852;
			
			// aapt resource value: 0x7f08007c
			public const int signIn_CONFIRM = 2131230844;
			
			// aapt resource value: 0x7f080096
			public const int signIn_INDICATOR = 2131230870;
			
			// aapt resource value: 0x7f08001c
			public const int signIn_Label = 2131230748;
			
			// aapt resource value: 0x7f080085
			public const int signOffToast_SUCCESS = 2131230853;
			
			// aapt resource value: 0x7f08007d
			public const int signOff_CONFIRM = 2131230845;
			
			// aapt resource value: 0x7f080097
			public const int signOff_INDICATOR = 2131230871;
			
			// aapt resource value: 0x7f08001d
			public const int signOff_Label = 2131230749;
			
			// aapt resource value: 0x7f080022
			public const int ssl_Label = 2131230754;
			
			// aapt resource value: 0x7f08009b
			public const int stateChange_INDICATOR = 2131230875;
			
			// aapt resource value: 0x7f08005c
			public const int sunday = 2131230812;
			
			// aapt resource value: 0x7f080055
			public const int sunday_short = 2131230805;
			
			// aapt resource value: 0x7f080026
			public const int testSettings_Label = 2131230758;
			
			// aapt resource value: 0x7f080093
			public const int testing_INDICATOR = 2131230867;
			
			// aapt resource value: 0x7f080059
			public const int thursday = 2131230809;
			
			// aapt resource value: 0x7f080052
			public const int thursday_short = 2131230802;
			
			// aapt resource value: 0x7f080016
			public const int timeRegister_Label = 2131230742;
			
			// aapt resource value: 0x7f080021
			public const int timeout_Label = 2131230753;
			
			// aapt resource value: 0x7f08002e
			public const int times_Label = 2131230766;
			
			// aapt resource value: 0x7f080062
			public const int toDate_Label = 2131230818;
			
			// aapt resource value: 0x7f080030
			public const int toTime_Label = 2131230768;
			
			// aapt resource value: 0x7f08006c
			public const int toggleEditOff_Label = 2131230828;
			
			// aapt resource value: 0x7f08006b
			public const int toggleEditOn_Label = 2131230827;
			
			// aapt resource value: 0x7f080015
			public const int ttUri_Label = 2131230741;
			
			// aapt resource value: 0x7f080057
			public const int tuesday = 2131230807;
			
			// aapt resource value: 0x7f080050
			public const int tuesday_short = 2131230800;
			
			// aapt resource value: 0x7f080024
			public const int userSec_Label = 2131230756;
			
			// aapt resource value: 0x7f08001e
			public const int username_Label = 2131230750;
			
			// aapt resource value: 0x7f080027
			public const int version_Label = 2131230759;
			
			// aapt resource value: 0x7f080058
			public const int wednesday = 2131230808;
			
			// aapt resource value: 0x7f080051
			public const int wednesday_short = 2131230801;
			
			// aapt resource value: 0x7f08007a
			public const int weekOptions_Label = 2131230842;
			
			// aapt resource value: 0x7f08009e
			public const int weekStatus_Label = 2131230878;
			
			// aapt resource value: 0x7f080079
			public const int week_Label = 2131230841;
			
			// aapt resource value: 0x7f080008
			public const int yes_Label = 2131230728;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		/// <summary>
		///  Style resources.
		/// </summary>
		public class Style {
			
			// aapt resource value: 0x7f070000
			public const int TTLogoFont = 2131165184;
			
			// aapt resource value: 0x7f070002
			public const int TTPromptFont = 2131165186;
			
			// aapt resource value: 0x7f070001
			public const int TTTitleFont = 2131165185;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}

#pragma warning restore 1591
