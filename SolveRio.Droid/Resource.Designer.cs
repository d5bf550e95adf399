#pragma warning disable 1591

namespace SolveRio.Droid
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		public class Drawable
		{
			
			// aapt resource value: 0x7F080000
			public const int pdf_image = 2131230720;
			
			// aapt resource value: 0x7F080001
			public const int tick = 2131230721;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7F0B0000
			public const int WebView = 2131427328;
			
			// aapt resource value: 0x7F0B0001
			public const int addproof_image = 2131427329;
			
			// aapt resource value: 0x7F0B0002
			public const int btn_choose_lib = 2131427330;
			
			// aapt resource value: 0x7F0B0003
			public const int btn_continue = 2131427331;
			
			// aapt resource value: 0x7F0B0004
			public const int btn_idcard = 2131427332;
			
			// aapt resource value: 0x7F0B0005
			public const int btn_passport = 2131427333;
			
			// aapt resource value: 0x7F0B0006
			public const int btn_take_photo = 2131427334;
			
			// aapt resource value: 0x7F0B0007
			public const int btn_upload = 2131427335;
			
			// aapt resource value: 0x7F0B0008
			public const int btn_upload_back = 2131427336;
			
			// aapt resource value: 0x7F0B0009
			public const int btn_upload_front = 2131427337;
			
			// aapt resource value: 0x7F0B000A
			public const int company_link_id = 2131427338;
			
			// aapt resource value: 0x7F0B000B
			public const int contact_link_id = 2131427339;
			
			// aapt resource value: 0x7F0B000C
			public const int edt_dob = 2131427340;
			
			// aapt resource value: 0x7F0B000D
			public const int edt_first_name = 2131427341;
			
			// aapt resource value: 0x7F0B000E
			public const int edt_last_name = 2131427342;
			
			// aapt resource value: 0x7F0B000F
			public const int idback_image = 2131427343;
			
			// aapt resource value: 0x7F0B0010
			public const int idfront_image = 2131427344;
			
			// aapt resource value: 0x7F0B0011
			public const int spn_address_type = 2131427345;
			
			// aapt resource value: 0x7F0B0012
			public const int spn_nationality = 2131427346;
			
			// aapt resource value: 0x7F0B0013
			public const int title2_id = 2131427347;
			
			// aapt resource value: 0x7F0B0014
			public const int title3 = 2131427348;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7F0D0000
			public const int abc_action_bar_title_item = 2131558400;
			
			// aapt resource value: 0x7F0D0001
			public const int abc_action_bar_up_container = 2131558401;
			
			// aapt resource value: 0x7F0D0002
			public const int abc_action_menu_item_layout = 2131558402;
			
			// aapt resource value: 0x7F0D0003
			public const int abc_action_menu_layout = 2131558403;
			
			// aapt resource value: 0x7F0D0004
			public const int abc_action_mode_bar = 2131558404;
			
			// aapt resource value: 0x7F0D0005
			public const int abc_action_mode_close_item_material = 2131558405;
			
			// aapt resource value: 0x7F0D0006
			public const int abc_activity_chooser_view = 2131558406;
			
			// aapt resource value: 0x7F0D0007
			public const int abc_activity_chooser_view_list_item = 2131558407;
			
			// aapt resource value: 0x7F0D0008
			public const int abc_alert_dialog_button_bar_material = 2131558408;
			
			// aapt resource value: 0x7F0D0009
			public const int abc_alert_dialog_material = 2131558409;
			
			// aapt resource value: 0x7F0D000A
			public const int abc_alert_dialog_title_material = 2131558410;
			
			// aapt resource value: 0x7F0D000B
			public const int abc_cascading_menu_item_layout = 2131558411;
			
			// aapt resource value: 0x7F0D000C
			public const int abc_dialog_title_material = 2131558412;
			
			// aapt resource value: 0x7F0D000D
			public const int abc_expanded_menu_layout = 2131558413;
			
			// aapt resource value: 0x7F0D000E
			public const int abc_list_menu_item_checkbox = 2131558414;
			
			// aapt resource value: 0x7F0D000F
			public const int abc_list_menu_item_icon = 2131558415;
			
			// aapt resource value: 0x7F0D0010
			public const int abc_list_menu_item_layout = 2131558416;
			
			// aapt resource value: 0x7F0D0011
			public const int abc_list_menu_item_radio = 2131558417;
			
			// aapt resource value: 0x7F0D0012
			public const int abc_popup_menu_header_item_layout = 2131558418;
			
			// aapt resource value: 0x7F0D0013
			public const int abc_popup_menu_item_layout = 2131558419;
			
			// aapt resource value: 0x7F0D0014
			public const int abc_screen_content_include = 2131558420;
			
			// aapt resource value: 0x7F0D0015
			public const int abc_screen_simple = 2131558421;
			
			// aapt resource value: 0x7F0D0016
			public const int abc_screen_simple_overlay_action_mode = 2131558422;
			
			// aapt resource value: 0x7F0D0017
			public const int abc_screen_toolbar = 2131558423;
			
			// aapt resource value: 0x7F0D0018
			public const int abc_search_dropdown_item_icons_2line = 2131558424;
			
			// aapt resource value: 0x7F0D0019
			public const int abc_search_view = 2131558425;
			
			// aapt resource value: 0x7F0D001A
			public const int abc_select_dialog_material = 2131558426;
			
			// aapt resource value: 0x7F0D001B
			public const int abc_tooltip = 2131558427;
			
			// aapt resource value: 0x7F0D001C
			public const int acitivity_transaction_failed = 2131558428;
			
			// aapt resource value: 0x7F0D0057
			public const int ActivityWelcome = 2131558487;
			
			// aapt resource value: 0x7F0D001D
			public const int activity_about_us = 2131558429;
			
			// aapt resource value: 0x7F0D001F
			public const int activity_address_detail = 2131558431;
			
			// aapt resource value: 0x7F0D0020
			public const int activity_address_layout = 2131558432;
			
			// aapt resource value: 0x7F0D001E
			public const int activity_add_item = 2131558430;
			
			// aapt resource value: 0x7F0D0021
			public const int activity_app_guide = 2131558433;
			
			// aapt resource value: 0x7F0D0022
			public const int activity_change_currency = 2131558434;
			
			// aapt resource value: 0x7F0D0023
			public const int activity_change_password = 2131558435;
			
			// aapt resource value: 0x7F0D0024
			public const int activity_confirm_pin = 2131558436;
			
			// aapt resource value: 0x7F0D0025
			public const int activity_create_pin = 2131558437;
			
			// aapt resource value: 0x7F0D0026
			public const int activity_dashboard = 2131558438;
			
			// aapt resource value: 0x7F0D0027
			public const int activity_delete_account = 2131558439;
			
			// aapt resource value: 0x7F0D0028
			public const int activity_doc_submitted = 2131558440;
			
			// aapt resource value: 0x7F0D0029
			public const int activity_faq_detail = 2131558441;
			
			// aapt resource value: 0x7F0D002A
			public const int activity_faq_list = 2131558442;
			
			// aapt resource value: 0x7F0D002B
			public const int activity_fee_schedule = 2131558443;
			
			// aapt resource value: 0x7F0D002C
			public const int activity_forgot_password = 2131558444;
			
			// aapt resource value: 0x7F0D002D
			public const int activity_funding_done = 2131558445;
			
			// aapt resource value: 0x7F0D002E
			public const int activity_funding_summary = 2131558446;
			
			// aapt resource value: 0x7F0D002F
			public const int activity_imprint = 2131558447;
			
			// aapt resource value: 0x7F0D0030
			public const int activity_instant_buy = 2131558448;
			
			// aapt resource value: 0x7F0D0031
			public const int activity_item_details = 2131558449;
			
			// aapt resource value: 0x7F0D0032
			public const int activity_kyc_helper = 2131558450;
			
			// aapt resource value: 0x7F0D0033
			public const int activity_login = 2131558451;
			
			// aapt resource value: 0x7F0D0034
			public const int activity_main = 2131558452;
			
			// aapt resource value: 0x7F0D0035
			public const int activity_payment = 2131558453;
			
			// aapt resource value: 0x7F0D0036
			public const int activity_payment_bank_transfer = 2131558454;
			
			// aapt resource value: 0x7F0D0037
			public const int activity_payment_confirm_option = 2131558455;
			
			// aapt resource value: 0x7F0D0038
			public const int activity_payout = 2131558456;
			
			// aapt resource value: 0x7F0D0039
			public const int activity_payout_bank = 2131558457;
			
			// aapt resource value: 0x7F0D003A
			public const int activity_payout_bank_amount = 2131558458;
			
			// aapt resource value: 0x7F0D003B
			public const int activity_payout_helper = 2131558459;
			
			// aapt resource value: 0x7F0D003C
			public const int activity_payout_payment_done = 2131558460;
			
			// aapt resource value: 0x7F0D003D
			public const int activity_payout_skrill = 2131558461;
			
			// aapt resource value: 0x7F0D003E
			public const int activity_payout_summary = 2131558462;
			
			// aapt resource value: 0x7F0D003F
			public const int activity_payout_wallet = 2131558463;
			
			// aapt resource value: 0x7F0D0040
			public const int activity_pending_amount = 2131558464;
			
			// aapt resource value: 0x7F0D0041
			public const int activity_personal_detail = 2131558465;
			
			// aapt resource value: 0x7F0D0042
			public const int activity_privacy_policy = 2131558466;
			
			// aapt resource value: 0x7F0D0043
			public const int activity_register = 2131558467;
			
			// aapt resource value: 0x7F0D0044
			public const int activity_register_check = 2131558468;
			
			// aapt resource value: 0x7F0D0045
			public const int activity_reset_password = 2131558469;
			
			// aapt resource value: 0x7F0D0046
			public const int activity_select_doc = 2131558470;
			
			// aapt resource value: 0x7F0D0047
			public const int activity_set_rule = 2131558471;
			
			// aapt resource value: 0x7F0D0048
			public const int activity_set_rule_done = 2131558472;
			
			// aapt resource value: 0x7F0D0049
			public const int activity_splash = 2131558473;
			
			// aapt resource value: 0x7F0D004B
			public const int activity_svdbalance = 2131558475;
			
			// aapt resource value: 0x7F0D004A
			public const int activity_svd_detail = 2131558474;
			
			// aapt resource value: 0x7F0D004C
			public const int activity_terms = 2131558476;
			
			// aapt resource value: 0x7F0D004D
			public const int activity_touchenable_popup = 2131558477;
			
			// aapt resource value: 0x7F0D004E
			public const int activity_transaction_layout = 2131558478;
			
			// aapt resource value: 0x7F0D004F
			public const int activity_upload_add_proof = 2131558479;
			
			// aapt resource value: 0x7F0D0050
			public const int activity_upload_id = 2131558480;
			
			// aapt resource value: 0x7F0D0051
			public const int activity_upload_passport = 2131558481;
			
			// aapt resource value: 0x7F0D0052
			public const int activity_upload_selfie = 2131558482;
			
			// aapt resource value: 0x7F0D0053
			public const int activity_verify_email = 2131558483;
			
			// aapt resource value: 0x7F0D0054
			public const int activity_verify_pin = 2131558484;
			
			// aapt resource value: 0x7F0D0055
			public const int activity_webview = 2131558485;
			
			// aapt resource value: 0x7F0D0056
			public const int activity_welcome = 2131558486;
			
			// aapt resource value: 0x7F0D0058
			public const int address_proof_drop_down = 2131558488;
			
			// aapt resource value: 0x7F0D0059
			public const int address_proof_item = 2131558489;
			
			// aapt resource value: 0x7F0D005A
			public const int app_toolbar = 2131558490;
			
			// aapt resource value: 0x7F0D005B
			public const int bank_payin_history_item = 2131558491;
			
			// aapt resource value: 0x7F0D005C
			public const int browser_actions_context_menu_page = 2131558492;
			
			// aapt resource value: 0x7F0D005D
			public const int browser_actions_context_menu_row = 2131558493;
			
			// aapt resource value: 0x7F0D005E
			public const int com_facebook_activity_layout = 2131558494;
			
			// aapt resource value: 0x7F0D005F
			public const int com_facebook_device_auth_dialog_fragment = 2131558495;
			
			// aapt resource value: 0x7F0D0060
			public const int com_facebook_login_fragment = 2131558496;
			
			// aapt resource value: 0x7F0D0061
			public const int com_facebook_smart_device_dialog_fragment = 2131558497;
			
			// aapt resource value: 0x7F0D0062
			public const int com_facebook_tooltip_bubble = 2131558498;
			
			// aapt resource value: 0x7F0D0063
			public const int currency_layout_single_item = 2131558499;
			
			// aapt resource value: 0x7F0D0064
			public const int custom_dialog = 2131558500;
			
			// aapt resource value: 0x7F0D0065
			public const int dashboard_home = 2131558501;
			
			// aapt resource value: 0x7F0D0066
			public const int dashboard_more = 2131558502;
			
			// aapt resource value: 0x7F0D0067
			public const int dashboard_profile = 2131558503;
			
			// aapt resource value: 0x7F0D0068
			public const int dashboard_rule_done = 2131558504;
			
			// aapt resource value: 0x7F0D0069
			public const int dashboard_set_rule = 2131558505;
			
			// aapt resource value: 0x7F0D006A
			public const int dashboard_tweet_list = 2131558506;
			
			// aapt resource value: 0x7F0D006B
			public const int dashboard_tweet_list_item = 2131558507;
			
			// aapt resource value: 0x7F0D006C
			public const int demo_mode_layout = 2131558508;
			
			// aapt resource value: 0x7F0D006D
			public const int design_bottom_navigation_item = 2131558509;
			
			// aapt resource value: 0x7F0D006E
			public const int design_bottom_sheet_dialog = 2131558510;
			
			// aapt resource value: 0x7F0D006F
			public const int design_layout_snackbar = 2131558511;
			
			// aapt resource value: 0x7F0D0070
			public const int design_layout_snackbar_include = 2131558512;
			
			// aapt resource value: 0x7F0D0071
			public const int design_layout_tab_icon = 2131558513;
			
			// aapt resource value: 0x7F0D0072
			public const int design_layout_tab_text = 2131558514;
			
			// aapt resource value: 0x7F0D0073
			public const int design_menu_item_action_area = 2131558515;
			
			// aapt resource value: 0x7F0D0074
			public const int design_navigation_item = 2131558516;
			
			// aapt resource value: 0x7F0D0075
			public const int design_navigation_item_header = 2131558517;
			
			// aapt resource value: 0x7F0D0076
			public const int design_navigation_item_separator = 2131558518;
			
			// aapt resource value: 0x7F0D0077
			public const int design_navigation_item_subheader = 2131558519;
			
			// aapt resource value: 0x7F0D0078
			public const int design_navigation_menu = 2131558520;
			
			// aapt resource value: 0x7F0D0079
			public const int design_navigation_menu_item = 2131558521;
			
			// aapt resource value: 0x7F0D007A
			public const int design_text_input_password_icon = 2131558522;
			
			// aapt resource value: 0x7F0D007B
			public const int device_credential_handler_activity = 2131558523;
			
			// aapt resource value: 0x7F0D007C
			public const int expand_button = 2131558524;
			
			// aapt resource value: 0x7F0D007D
			public const int faq_item = 2131558525;
			
			// aapt resource value: 0x7F0D007E
			public const int fingerprint_dialog_layout = 2131558526;
			
			// aapt resource value: 0x7F0D007F
			public const int funding_done_first = 2131558527;
			
			// aapt resource value: 0x7F0D0080
			public const int funding_done_second = 2131558528;
			
			// aapt resource value: 0x7F0D0081
			public const int image_frame = 2131558529;
			
			// aapt resource value: 0x7F0D0082
			public const int image_picker = 2131558530;
			
			// aapt resource value: 0x7F0D0083
			public const int image_picker_dash = 2131558531;
			
			// aapt resource value: 0x7F0D0084
			public const int loading = 2131558532;
			
			// aapt resource value: 0x7F0D0085
			public const int loadingimage = 2131558533;
			
			// aapt resource value: 0x7F0D0086
			public const int loadingprogress = 2131558534;
			
			// aapt resource value: 0x7F0D0087
			public const int Main = 2131558535;
			
			// aapt resource value: 0x7F0D0088
			public const int messenger_button_send_blue_large = 2131558536;
			
			// aapt resource value: 0x7F0D0089
			public const int messenger_button_send_blue_round = 2131558537;
			
			// aapt resource value: 0x7F0D008A
			public const int messenger_button_send_blue_small = 2131558538;
			
			// aapt resource value: 0x7F0D008B
			public const int messenger_button_send_white_large = 2131558539;
			
			// aapt resource value: 0x7F0D008C
			public const int messenger_button_send_white_round = 2131558540;
			
			// aapt resource value: 0x7F0D008D
			public const int messenger_button_send_white_small = 2131558541;
			
			// aapt resource value: 0x7F0D008E
			public const int mtrl_layout_snackbar = 2131558542;
			
			// aapt resource value: 0x7F0D008F
			public const int mtrl_layout_snackbar_include = 2131558543;
			
			// aapt resource value: 0x7F0D0090
			public const int notification_action = 2131558544;
			
			// aapt resource value: 0x7F0D0091
			public const int notification_action_tombstone = 2131558545;
			
			// aapt resource value: 0x7F0D0092
			public const int notification_media_action = 2131558546;
			
			// aapt resource value: 0x7F0D0093
			public const int notification_media_cancel_action = 2131558547;
			
			// aapt resource value: 0x7F0D0094
			public const int notification_template_big_media = 2131558548;
			
			// aapt resource value: 0x7F0D0095
			public const int notification_template_big_media_custom = 2131558549;
			
			// aapt resource value: 0x7F0D0096
			public const int notification_template_big_media_narrow = 2131558550;
			
			// aapt resource value: 0x7F0D0097
			public const int notification_template_big_media_narrow_custom = 2131558551;
			
			// aapt resource value: 0x7F0D0098
			public const int notification_template_custom_big = 2131558552;
			
			// aapt resource value: 0x7F0D0099
			public const int notification_template_icon_group = 2131558553;
			
			// aapt resource value: 0x7F0D009A
			public const int notification_template_lines_media = 2131558554;
			
			// aapt resource value: 0x7F0D009B
			public const int notification_template_media = 2131558555;
			
			// aapt resource value: 0x7F0D009C
			public const int notification_template_media_custom = 2131558556;
			
			// aapt resource value: 0x7F0D009D
			public const int notification_template_part_chronometer = 2131558557;
			
			// aapt resource value: 0x7F0D009E
			public const int notification_template_part_time = 2131558558;
			
			// aapt resource value: 0x7F0D009F
			public const int payment_skrill_transaction_unsuccessful = 2131558559;
			
			// aapt resource value: 0x7F0D00A0
			public const int payment_transaction_successful = 2131558560;
			
			// aapt resource value: 0x7F0D00A1
			public const int payout_history_item = 2131558561;
			
			// aapt resource value: 0x7F0D00A2
			public const int payout_verification_inprogress = 2131558562;
			
			// aapt resource value: 0x7F0D00A3
			public const int payout_verification_needed = 2131558563;
			
			// aapt resource value: 0x7F0D00A4
			public const int payout_verification_successful = 2131558564;
			
			// aapt resource value: 0x7F0D00A5
			public const int payout_verification_unsuccessful = 2131558565;
			
			// aapt resource value: 0x7F0D00A6
			public const int pending_amount_item = 2131558566;
			
			// aapt resource value: 0x7F0D00A7
			public const int pending_amount_tweet_guide = 2131558567;
			
			// aapt resource value: 0x7F0D00A8
			public const int preference = 2131558568;
			
			// aapt resource value: 0x7F0D00A9
			public const int preference_category = 2131558569;
			
			// aapt resource value: 0x7F0D00AA
			public const int preference_category_material = 2131558570;
			
			// aapt resource value: 0x7F0D00AB
			public const int preference_dialog_edittext = 2131558571;
			
			// aapt resource value: 0x7F0D00AC
			public const int preference_dropdown = 2131558572;
			
			// aapt resource value: 0x7F0D00AD
			public const int preference_dropdown_material = 2131558573;
			
			// aapt resource value: 0x7F0D00AE
			public const int preference_information = 2131558574;
			
			// aapt resource value: 0x7F0D00AF
			public const int preference_information_material = 2131558575;
			
			// aapt resource value: 0x7F0D00B0
			public const int preference_list_fragment = 2131558576;
			
			// aapt resource value: 0x7F0D00B1
			public const int preference_material = 2131558577;
			
			// aapt resource value: 0x7F0D00B2
			public const int preference_recyclerview = 2131558578;
			
			// aapt resource value: 0x7F0D00B3
			public const int preference_widget_checkbox = 2131558579;
			
			// aapt resource value: 0x7F0D00B4
			public const int preference_widget_seekbar = 2131558580;
			
			// aapt resource value: 0x7F0D00B5
			public const int preference_widget_seekbar_material = 2131558581;
			
			// aapt resource value: 0x7F0D00B6
			public const int preference_widget_switch = 2131558582;
			
			// aapt resource value: 0x7F0D00B7
			public const int preference_widget_switch_compat = 2131558583;
			
			// aapt resource value: 0x7F0D00B8
			public const int rate_us_popup = 2131558584;
			
			// aapt resource value: 0x7F0D00B9
			public const int recyclerview_row = 2131558585;
			
			// aapt resource value: 0x7F0D00BA
			public const int select_dialog_item_material = 2131558586;
			
			// aapt resource value: 0x7F0D00BB
			public const int select_dialog_multichoice_material = 2131558587;
			
			// aapt resource value: 0x7F0D00BC
			public const int select_dialog_singlechoice_material = 2131558588;
			
			// aapt resource value: 0x7F0D00BD
			public const int skrill_payment_successful = 2131558589;
			
			// aapt resource value: 0x7F0D00BE
			public const int spinner_drop_down_blacktext_country = 2131558590;
			
			// aapt resource value: 0x7F0D00BF
			public const int spinner_drop_down_blacktext_nation = 2131558591;
			
			// aapt resource value: 0x7F0D00C0
			public const int spinner_item_black_text_country = 2131558592;
			
			// aapt resource value: 0x7F0D00C1
			public const int spinner_item_black_text_nation = 2131558593;
			
			// aapt resource value: 0x7F0D00C2
			public const int support_simple_spinner_dropdown_item = 2131558594;
			
			// aapt resource value: 0x7F0D00C3
			public const int toolbar = 2131558595;
			
			// aapt resource value: 0x7F0D00C4
			public const int transaction_single_item = 2131558596;
			
			// aapt resource value: 0x7F0D00C5
			public const int user_transaction_item = 2131558597;
			
			// aapt resource value: 0x7F0D00C6
			public const int viewpager_app_guide = 2131558598;
			
			// aapt resource value: 0x7F0D00C7
			public const int Page_PersonalDetail = 2131558599;
			
			// aapt resource value: 0x7F0D00C8
			public const int Page_SelectDoc = 2131558600;
			
			// aapt resource value: 0x7F0D00C9
			public const int Page_Upload_AddProof = 2131558601;
			
			// aapt resource value: 0x7F0D00CA
			public const int feescheduleview = 2131558602;
			
			// aapt resource value: 0x7F0D00CB
			public const int imprintview = 2131558603;
			
			// aapt resource value: 0x7F0D00CC
			public const int privacypolicyview = 2131558604;
			
			// aapt resource value: 0x7F0D00CD
			public const int uploadid_layout = 2131558605;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class Mipmap
		{
			
			// aapt resource value: 0x7F0E0000
			public const int Icon = 2131623936;
			
			// aapt resource value: 0x7F0E0001
			public const int icon_foreground = 2131623937;
			
			static Mipmap()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap()
			{
			}
		}
		
		public class Raw
		{
			
			// aapt resource value: 0x7F0F0000
			public const int notification = 2131689472;
			
			static Raw()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7F100002
			public const int abc_action_bar_home_description = 2131755010;
			
			// aapt resource value: 0x7F100003
			public const int abc_action_bar_up_description = 2131755011;
			
			// aapt resource value: 0x7F100004
			public const int abc_action_menu_overflow_description = 2131755012;
			
			// aapt resource value: 0x7F100005
			public const int abc_action_mode_done = 2131755013;
			
			// aapt resource value: 0x7F100007
			public const int abc_activitychooserview_choose_application = 2131755015;
			
			// aapt resource value: 0x7F100006
			public const int abc_activity_chooser_view_see_all = 2131755014;
			
			// aapt resource value: 0x7F100008
			public const int abc_capital_off = 2131755016;
			
			// aapt resource value: 0x7F100009
			public const int abc_capital_on = 2131755017;
			
			// aapt resource value: 0x7F10000A
			public const int abc_menu_alt_shortcut_label = 2131755018;
			
			// aapt resource value: 0x7F10000B
			public const int abc_menu_ctrl_shortcut_label = 2131755019;
			
			// aapt resource value: 0x7F10000C
			public const int abc_menu_delete_shortcut_label = 2131755020;
			
			// aapt resource value: 0x7F10000D
			public const int abc_menu_enter_shortcut_label = 2131755021;
			
			// aapt resource value: 0x7F10000E
			public const int abc_menu_function_shortcut_label = 2131755022;
			
			// aapt resource value: 0x7F10000F
			public const int abc_menu_meta_shortcut_label = 2131755023;
			
			// aapt resource value: 0x7F100010
			public const int abc_menu_shift_shortcut_label = 2131755024;
			
			// aapt resource value: 0x7F100011
			public const int abc_menu_space_shortcut_label = 2131755025;
			
			// aapt resource value: 0x7F100012
			public const int abc_menu_sym_shortcut_label = 2131755026;
			
			// aapt resource value: 0x7F100013
			public const int abc_prepend_shortcut_label = 2131755027;
			
			// aapt resource value: 0x7F100015
			public const int abc_searchview_description_clear = 2131755029;
			
			// aapt resource value: 0x7F100016
			public const int abc_searchview_description_query = 2131755030;
			
			// aapt resource value: 0x7F100017
			public const int abc_searchview_description_search = 2131755031;
			
			// aapt resource value: 0x7F100018
			public const int abc_searchview_description_submit = 2131755032;
			
			// aapt resource value: 0x7F100019
			public const int abc_searchview_description_voice = 2131755033;
			
			// aapt resource value: 0x7F100014
			public const int abc_search_hint = 2131755028;
			
			// aapt resource value: 0x7F10001A
			public const int abc_shareactionprovider_share_with = 2131755034;
			
			// aapt resource value: 0x7F10001B
			public const int abc_shareactionprovider_share_with_application = 2131755035;
			
			// aapt resource value: 0x7F10001C
			public const int abc_toolbar_collapse_description = 2131755036;
			
			// aapt resource value: 0x7F10001D
			public const int accessibility_fingerprint_dialog_help_area = 2131755037;
			
			// aapt resource value: 0x7F10001E
			public const int action_settings = 2131755038;
			
			// aapt resource value: 0x7F10001F
			public const int activity_fingeprintauthenticatoractivity_description = 2131755039;
			
			// aapt resource value: 0x7F100020
			public const int activity_fingeprintauthenticatoractivity_title = 2131755040;
			
			// aapt resource value: 0x7F100021
			public const int activity_fingerprintmanagerapiactivity_description = 2131755041;
			
			// aapt resource value: 0x7F100022
			public const int activity_fingerprintmanagerapiactivity_title = 2131755042;
			
			// aapt resource value: 0x7F100025
			public const int appbar_scrolling_view_behavior = 2131755045;
			
			// aapt resource value: 0x7F100000
			public const int ApplicationName = 2131755008;
			
			// aapt resource value: 0x7F100023
			public const int app_description = 2131755043;
			
			// aapt resource value: 0x7F100024
			public const int app_name = 2131755044;
			
			// aapt resource value: 0x7F100026
			public const int authenticated_user_message = 2131755046;
			
			// aapt resource value: 0x7F100027
			public const int authentication_failed_message = 2131755047;
			
			// aapt resource value: 0x7F100028
			public const int bottom_sheet_behavior = 2131755048;
			
			// aapt resource value: 0x7F100029
			public const int cancel = 2131755049;
			
			// aapt resource value: 0x7F10002A
			public const int character_counter_content_description = 2131755050;
			
			// aapt resource value: 0x7F10002B
			public const int character_counter_pattern = 2131755051;
			
			// aapt resource value: 0x7F100043
			public const int common_google_play_services_enable_button = 2131755075;
			
			// aapt resource value: 0x7F100044
			public const int common_google_play_services_enable_text = 2131755076;
			
			// aapt resource value: 0x7F100045
			public const int common_google_play_services_enable_title = 2131755077;
			
			// aapt resource value: 0x7F100046
			public const int common_google_play_services_install_button = 2131755078;
			
			// aapt resource value: 0x7F100047
			public const int common_google_play_services_install_text = 2131755079;
			
			// aapt resource value: 0x7F100048
			public const int common_google_play_services_install_title = 2131755080;
			
			// aapt resource value: 0x7F100049
			public const int common_google_play_services_notification_channel_name = 2131755081;
			
			// aapt resource value: 0x7F10004A
			public const int common_google_play_services_notification_ticker = 2131755082;
			
			// aapt resource value: 0x7F10004B
			public const int common_google_play_services_unknown_issue = 2131755083;
			
			// aapt resource value: 0x7F10004C
			public const int common_google_play_services_unsupported_text = 2131755084;
			
			// aapt resource value: 0x7F10004D
			public const int common_google_play_services_update_button = 2131755085;
			
			// aapt resource value: 0x7F10004E
			public const int common_google_play_services_update_text = 2131755086;
			
			// aapt resource value: 0x7F10004F
			public const int common_google_play_services_update_title = 2131755087;
			
			// aapt resource value: 0x7F100050
			public const int common_google_play_services_updating_text = 2131755088;
			
			// aapt resource value: 0x7F100051
			public const int common_google_play_services_wear_update_text = 2131755089;
			
			// aapt resource value: 0x7F100052
			public const int common_open_on_phone = 2131755090;
			
			// aapt resource value: 0x7F100053
			public const int common_signin_button_text = 2131755091;
			
			// aapt resource value: 0x7F100054
			public const int common_signin_button_text_long = 2131755092;
			
			// aapt resource value: 0x7F10002C
			public const int com_facebook_device_auth_instructions = 2131755052;
			
			// aapt resource value: 0x7F10002D
			public const int com_facebook_image_download_unknown_error = 2131755053;
			
			// aapt resource value: 0x7F10002E
			public const int com_facebook_internet_permission_error_message = 2131755054;
			
			// aapt resource value: 0x7F10002F
			public const int com_facebook_internet_permission_error_title = 2131755055;
			
			// aapt resource value: 0x7F100030
			public const int com_facebook_like_button_liked = 2131755056;
			
			// aapt resource value: 0x7F100031
			public const int com_facebook_like_button_not_liked = 2131755057;
			
			// aapt resource value: 0x7F100032
			public const int com_facebook_loading = 2131755058;
			
			// aapt resource value: 0x7F100033
			public const int com_facebook_loginview_cancel_action = 2131755059;
			
			// aapt resource value: 0x7F100039
			public const int com_facebook_loginview_logged_in_as = 2131755065;
			
			// aapt resource value: 0x7F10003A
			public const int com_facebook_loginview_logged_in_using_facebook = 2131755066;
			
			// aapt resource value: 0x7F100034
			public const int com_facebook_loginview_log_in_button = 2131755060;
			
			// aapt resource value: 0x7F100035
			public const int com_facebook_loginview_log_in_button_continue = 2131755061;
			
			// aapt resource value: 0x7F100036
			public const int com_facebook_loginview_log_in_button_long = 2131755062;
			
			// aapt resource value: 0x7F100037
			public const int com_facebook_loginview_log_out_action = 2131755063;
			
			// aapt resource value: 0x7F100038
			public const int com_facebook_loginview_log_out_button = 2131755064;
			
			// aapt resource value: 0x7F10003B
			public const int com_facebook_send_button_text = 2131755067;
			
			// aapt resource value: 0x7F10003C
			public const int com_facebook_share_button_text = 2131755068;
			
			// aapt resource value: 0x7F10003D
			public const int com_facebook_smart_device_instructions = 2131755069;
			
			// aapt resource value: 0x7F10003E
			public const int com_facebook_smart_device_instructions_or = 2131755070;
			
			// aapt resource value: 0x7F10003F
			public const int com_facebook_smart_login_confirmation_cancel = 2131755071;
			
			// aapt resource value: 0x7F100040
			public const int com_facebook_smart_login_confirmation_continue_as = 2131755072;
			
			// aapt resource value: 0x7F100041
			public const int com_facebook_smart_login_confirmation_title = 2131755073;
			
			// aapt resource value: 0x7F100042
			public const int com_facebook_tooltip_default = 2131755074;
			
			// aapt resource value: 0x7F100055
			public const int confirm_device_credential_password = 2131755093;
			
			// aapt resource value: 0x7F100056
			public const int copy = 2131755094;
			
			// aapt resource value: 0x7F100057
			public const int copy_toast_msg = 2131755095;
			
			// aapt resource value: 0x7F100058
			public const int default_error_msg = 2131755096;
			
			// aapt resource value: 0x7F100059
			public const int default_web_client_id = 2131755097;
			
			// aapt resource value: 0x7F10005A
			public const int description = 2131755098;
			
			// aapt resource value: 0x7F10005B
			public const int expand_button_title = 2131755099;
			
			// aapt resource value: 0x7F10005C
			public const int fab_transformation_scrim_behavior = 2131755100;
			
			// aapt resource value: 0x7F10005D
			public const int fab_transformation_sheet_behavior = 2131755101;
			
			// aapt resource value: 0x7F10005E
			public const int facebook_app_id = 2131755102;
			
			// aapt resource value: 0x7F10005F
			public const int facebook_app_name = 2131755103;
			
			// aapt resource value: 0x7F100060
			public const int fallback_menu_item_copy_link = 2131755104;
			
			// aapt resource value: 0x7F100061
			public const int fallback_menu_item_open_in_browser = 2131755105;
			
			// aapt resource value: 0x7F100062
			public const int fallback_menu_item_share_link = 2131755106;
			
			// aapt resource value: 0x7F100063
			public const int fb_login_protocol_scheme = 2131755107;
			
			// aapt resource value: 0x7F100064
			public const int fcm_fallback_notification_channel_label = 2131755108;
			
			// aapt resource value: 0x7F100065
			public const int fingerprint_description = 2131755109;
			
			// aapt resource value: 0x7F100066
			public const int fingerprint_dialog_touch_sensor = 2131755110;
			
			// aapt resource value: 0x7F100067
			public const int fingerprint_error_hw_not_available = 2131755111;
			
			// aapt resource value: 0x7F100068
			public const int fingerprint_error_hw_not_present = 2131755112;
			
			// aapt resource value: 0x7F100069
			public const int fingerprint_error_lockout = 2131755113;
			
			// aapt resource value: 0x7F10006A
			public const int fingerprint_error_no_fingerprints = 2131755114;
			
			// aapt resource value: 0x7F10006B
			public const int fingerprint_error_user_canceled = 2131755115;
			
			// aapt resource value: 0x7F10006C
			public const int fingerprint_hint = 2131755116;
			
			// aapt resource value: 0x7F10006D
			public const int fingerprint_not_recognized = 2131755117;
			
			// aapt resource value: 0x7F10006E
			public const int fingerprint_success = 2131755118;
			
			// aapt resource value: 0x7F10006F
			public const int gcm_defaultSenderId = 2131755119;
			
			// aapt resource value: 0x7F100070
			public const int generic_error_user_canceled = 2131755120;
			
			// aapt resource value: 0x7F100071
			public const int google_api_key = 2131755121;
			
			// aapt resource value: 0x7F100072
			public const int google_app_id = 2131755122;
			
			// aapt resource value: 0x7F100073
			public const int google_crash_reporting_api_key = 2131755123;
			
			// aapt resource value: 0x7F100074
			public const int google_storage_bucket = 2131755124;
			
			// aapt resource value: 0x7F100075
			public const int hello = 2131755125;
			
			// aapt resource value: 0x7F100001
			public const int Hello = 2131755009;
			
			// aapt resource value: 0x7F100076
			public const int hide_bottom_view_on_scroll_behavior = 2131755126;
			
			// aapt resource value: 0x7F100077
			public const int hint_description = 2131755127;
			
			// aapt resource value: 0x7F100078
			public const int hint_name = 2131755128;
			
			// aapt resource value: 0x7F100079
			public const int info = 2131755129;
			
			// aapt resource value: 0x7F10007A
			public const int keyguard_disabled = 2131755130;
			
			// aapt resource value: 0x7F10007B
			public const int learn_more = 2131755131;
			
			// aapt resource value: 0x7F10007C
			public const int library_name = 2131755132;
			
			// aapt resource value: 0x7F10007D
			public const int login = 2131755133;
			
			// aapt resource value: 0x7F10007E
			public const int messenger_send_button_text = 2131755134;
			
			// aapt resource value: 0x7F10007F
			public const int missing_fingerprint_permissions = 2131755135;
			
			// aapt resource value: 0x7F100080
			public const int missing_fingerprint_scanner = 2131755136;
			
			// aapt resource value: 0x7F100081
			public const int mtrl_chip_close_icon_content_description = 2131755137;
			
			// aapt resource value: 0x7F100082
			public const int new_fingerprint_enrolled_description = 2131755138;
			
			// aapt resource value: 0x7F100084
			public const int notnow = 2131755140;
			
			// aapt resource value: 0x7F100083
			public const int not_set = 2131755139;
			
			// aapt resource value: 0x7F100085
			public const int ok = 2131755141;
			
			// aapt resource value: 0x7F100086
			public const int password = 2131755142;
			
			// aapt resource value: 0x7F100087
			public const int password_description = 2131755143;
			
			// aapt resource value: 0x7F100088
			public const int password_toggle_content_description = 2131755144;
			
			// aapt resource value: 0x7F100089
			public const int path_password_eye = 2131755145;
			
			// aapt resource value: 0x7F10008A
			public const int path_password_eye_mask_strike_through = 2131755146;
			
			// aapt resource value: 0x7F10008B
			public const int path_password_eye_mask_visible = 2131755147;
			
			// aapt resource value: 0x7F10008C
			public const int path_password_strike_through = 2131755148;
			
			// aapt resource value: 0x7F10008D
			public const int preference_copied = 2131755149;
			
			// aapt resource value: 0x7F10008E
			public const int project_id = 2131755150;
			
			// aapt resource value: 0x7F10008F
			public const int purchase = 2131755151;
			
			// aapt resource value: 0x7F100090
			public const int quantity = 2131755152;
			
			// aapt resource value: 0x7F100091
			public const int register_fingerprint = 2131755153;
			
			// aapt resource value: 0x7F100092
			public const int scan_cancelled_by_user = 2131755154;
			
			// aapt resource value: 0x7F100093
			public const int scan_fingerprint_in_progress = 2131755155;
			
			// aapt resource value: 0x7F100094
			public const int scan_fingerprint_not_available = 2131755156;
			
			// aapt resource value: 0x7F100095
			public const int scan_fingerprint_ready = 2131755157;
			
			// aapt resource value: 0x7F100096
			public const int scan_fingerprint_start = 2131755158;
			
			// aapt resource value: 0x7F100097
			public const int scan_fingerprint_stop = 2131755159;
			
			// aapt resource value: 0x7F100098
			public const int scan_fingerprint_try_again = 2131755160;
			
			// aapt resource value: 0x7F100099
			public const int search_menu_title = 2131755161;
			
			// aapt resource value: 0x7F10009A
			public const int secure_lock_not_setup = 2131755162;
			
			// aapt resource value: 0x7F10009D
			public const int signin = 2131755165;
			
			// aapt resource value: 0x7F10009E
			public const int signing_in = 2131755166;
			
			// aapt resource value: 0x7F10009B
			public const int sign_in = 2131755163;
			
			// aapt resource value: 0x7F10009C
			public const int sign_in_text = 2131755164;
			
			// aapt resource value: 0x7F10009F
			public const int status_bar_notification_info_overflow = 2131755167;
			
			// aapt resource value: 0x7F1000A0
			public const int summary_collapsed_preference_list = 2131755168;
			
			// aapt resource value: 0x7F1000A1
			public const int svd_underline = 2131755169;
			
			// aapt resource value: 0x7F1000A2
			public const int tab1 = 2131755170;
			
			// aapt resource value: 0x7F1000A3
			public const int tab2 = 2131755171;
			
			// aapt resource value: 0x7F1000A4
			public const int text = 2131755172;
			
			// aapt resource value: 0x7F1000A5
			public const int title = 2131755173;
			
			// aapt resource value: 0x7F1000A6
			public const int title_activity_webview = 2131755174;
			
			// aapt resource value: 0x7F1000A7
			public const int use_fingerprint_in_future = 2131755175;
			
			// aapt resource value: 0x7F1000A8
			public const int use_fingerprint_to_authenticate_key = 2131755176;
			
			// aapt resource value: 0x7F1000A9
			public const int use_fingerprint_to_authenticate_title = 2131755177;
			
			// aapt resource value: 0x7F1000AA
			public const int use_password = 2131755178;
			
			// aapt resource value: 0x7F1000AB
			public const int v7_preference_off = 2131755179;
			
			// aapt resource value: 0x7F1000AC
			public const int v7_preference_on = 2131755180;
			
			// aapt resource value: 0x7F1000AD
			public const int version_number = 2131755181;
			
			// aapt resource value: 0x7F1000AE
			public const int imgPath = 2131755182;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
	}
}
#pragma warning restore 1591
