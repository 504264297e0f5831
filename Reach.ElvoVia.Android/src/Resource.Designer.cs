#pragma warning disable 1591

namespace Reach.ElvoVia.Android {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
            global::Acr.DeviceInfo.Resource.String.ApplicationName = global::Reach.ElvoVia.Android.Resource.String.ApplicationName;
            global::Acr.DeviceInfo.Resource.String.Hello = global::Reach.ElvoVia.Android.Resource.String.Hello;
            global::Acr.MvvmCross.Plugins.DeviceInfo.Droid.Resource.String.ApplicationName = global::Reach.ElvoVia.Android.Resource.String.ApplicationName;
            global::Acr.MvvmCross.Plugins.DeviceInfo.Droid.Resource.String.Hello = global::Reach.ElvoVia.Android.Resource.String.Hello;
            global::Cirrious.MvvmCross.Droid.FullFragging.Resource.String.ApplicationName = global::Reach.ElvoVia.Android.Resource.String.ApplicationName;
            global::Cirrious.MvvmCross.Droid.FullFragging.Resource.String.Hello = global::Reach.ElvoVia.Android.Resource.String.Hello;
            global::ModernHttpClient.Resource.String.library_name = global::Reach.ElvoVia.Android.Resource.String.library_name;
            global::PCLCrypto.Resource.String.ApplicationName = global::Reach.ElvoVia.Android.Resource.String.ApplicationName;
            global::PCLCrypto.Resource.String.Hello = global::Reach.ElvoVia.Android.Resource.String.Hello;
            global::Serilog.Sinks.RollingFileAlternate.Resource.String.ApplicationName = global::Reach.ElvoVia.Android.Resource.String.ApplicationName;
            global::Serilog.Sinks.RollingFileAlternate.Resource.String.Hello = global::Reach.ElvoVia.Android.Resource.String.Hello;
        }
        
        public partial class Attribute {
            
            // aapt resource value: 0x7f010000
            public const int MvxBind = 2130771968;
            
            // aapt resource value: 0x7f010004
            public const int MvxDropDownItemTemplate = 2130771972;
            
            // aapt resource value: 0x7f010003
            public const int MvxItemTemplate = 2130771971;
            
            // aapt resource value: 0x7f010001
            public const int MvxLang = 2130771969;
            
            // aapt resource value: 0x7f010005
            public const int MvxSource = 2130771973;
            
            // aapt resource value: 0x7f010002
            public const int MvxTemplate = 2130771970;
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public partial class Color {
            
            // aapt resource value: 0x7f070004
            public const int black = 2131165188;
            
            // aapt resource value: 0x7f070003
            public const int blue = 2131165187;
            
            // aapt resource value: 0x7f070002
            public const int gray = 2131165186;
            
            // aapt resource value: 0x7f070000
            public const int green = 2131165184;
            
            // aapt resource value: 0x7f070001
            public const int purple = 2131165185;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }

        public partial class Drawable {

            // aapt resource value: 0x7f020000
            public const int btn_acceptnew = 2130837504;

            // aapt resource value: 0x7f020001
            public const int btn_blank = 2130837505;

            // aapt resource value: 0x7f020002
            public const int btn_blue = 2130837506;

            // aapt resource value: 0x7f020003
            public const int btn_logout = 2130837507;

            // aapt resource value: 0x7f020004
            public const int btn_smallpurple = 2130837508;

            // aapt resource value: 0x7f020005
            public const int btn_start_login = 2130837509;

            // aapt resource value: 0x7f020006
            public const int btn_sync = 2130837510;

            // aapt resource value: 0x7f020007
            public const int btn_workallocation = 2130837511;

            // aapt resource value: 0x7f020008
            public const int Camera = 2130837512;

            // aapt resource value: 0x7f020009
            public const int CameraAdd = 2130837513;

            // aapt resource value: 0x7f02000a
            public const int CameraAddMandatory = 2130837514;

            // aapt resource value: 0x7f02000b
            public const int checkbox = 2130837515;

            // aapt resource value: 0x7f02000c
            public const int BelreVanLogo = 2130837516;

            // aapt resource value: 0x7f02000d
            public const int gradient_tile = 2130837517;

            // aapt resource value: 0x7f02000e
            public const int GreenEllipse = 2130837518;

            // aapt resource value: 0x7f02000f
            public const int ic_list_completed = 2130837519;

            // aapt resource value: 0x7f020010
            public const int ic_list_visitnotstarted = 2130837520;

            // aapt resource value: 0x7f020011
            public const int ic_list_visitstarted = 2130837521;

            // aapt resource value: 0x7f020012
            public const int Icon = 2130837522;

            // aapt resource value: 0x7f020013
            public const int img_btn_blank = 2130837523;

            // aapt resource value: 0x7f020014
            public const int img_btn_blue = 2130837524;

            // aapt resource value: 0x7f020015
            public const int img_btn_smallgreen = 2130837525;

            // aapt resource value: 0x7f020016
            public const int img_btn_smallpurple = 2130837526;

            // aapt resource value: 0x7f020017
            public const int img_dropdown = 2130837527;

            // aapt resource value: 0x7f020018
            public const int leafback = 2130837528;

            // aapt resource value: 0x7f020019
            public const int option_selected = 2130837529;

            // aapt resource value: 0x7f02001a
            public const int option_unselected = 2130837530;

            // aapt resource value: 0x7f02001b
            public const int ProgressBar = 2130837531;

            // aapt resource value: 0x7f02001c
            public const int purplearrow = 2130837532;

            // aapt resource value: 0x7f02001d
            public const int radio_selected = 2130837533;

            // aapt resource value: 0x7f02001e
            public const int radio_unselected = 2130837534;

            // aapt resource value: 0x7f02001f
            public const int radiobutton = 2130837535;

            // aapt resource value: 0x7f020020
            public const int RoundedButton = 2130837536;

            // aapt resource value: 0x7f020021
            public const int RoundedEditText = 2130837537;

            // aapt resource value: 0x7f020022
            public const int Search = 2130837538;

            // aapt resource value: 0x7f020023
            public const int TitleBarBlackGradient = 2130837539;

            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Drawable() {
            }
        }
        
        public partial class Id {
            
            // aapt resource value: 0x7f06001e
            public const int AppTitleBarTextView = 2131099678;
            
            // aapt resource value: 0x7f060021
            public const int DoneButton = 2131099681;
            
            // aapt resource value: 0x7f060000
            public const int MvxBindingTagUnique = 2131099648;
            
            // aapt resource value: 0x7f060020
            public const int SelectPhotoButton = 2131099680;
            
            // aapt resource value: 0x7f06001f
            public const int TakePhotoButton = 2131099679;
            
            // aapt resource value: 0x7f060005
            public const int aboutBuildType = 2131099653;
            
            // aapt resource value: 0x7f060003
            public const int aboutVersionName = 2131099651;
            
            // aapt resource value: 0x7f060001
            public const int aboutVersionNumber = 2131099649;
            
            // aapt resource value: 0x7f060009
            public const int acceptVisitsCampaignLVCampaignBriefButton = 2131099657;
            
            // aapt resource value: 0x7f060007
            public const int acceptVisitsCampaignLVCampaignText = 2131099655;
            
            // aapt resource value: 0x7f06000a
            public const int acceptVisitsCampaignLVDeclineCampaignButton = 2131099658;
            
            // aapt resource value: 0x7f060008
            public const int acceptVisitsCampaignLVVisitsText = 2131099656;
            
            // aapt resource value: 0x7f06000e
            public const int acceptVisitsCampaignListView = 2131099662;
            
            // aapt resource value: 0x7f06000c
            public const int acceptVisitsCampaignNumberDescText = 2131099660;
            
            // aapt resource value: 0x7f06000d
            public const int acceptVisitsCampaignViewUnassignedButton = 2131099661;
            
            // aapt resource value: 0x7f06001c
            public const int acceptVisitsVisitAcceptAllButton = 2131099676;
            
            // aapt resource value: 0x7f06001a
            public const int acceptVisitsVisitButtonsLayout = 2131099674;
            
            // aapt resource value: 0x7f06001b
            public const int acceptVisitsVisitConfirmAcceptanceButton = 2131099675;
            
            // aapt resource value: 0x7f06001d
            public const int acceptVisitsVisitDeclineAllButton = 2131099677;
            
            // aapt resource value: 0x7f060016
            public const int acceptVisitsVisitGetUnassignedButton = 2131099670;
            
            // aapt resource value: 0x7f060014
            public const int acceptVisitsVisitLVAcceptRadioButton = 2131099668;
            
            // aapt resource value: 0x7f060012
            public const int acceptVisitsVisitLVAddressButton = 2131099666;
            
            // aapt resource value: 0x7f060015
            public const int acceptVisitsVisitLVDeclineRadioButton = 2131099669;
            
            // aapt resource value: 0x7f06000f
            public const int acceptVisitsVisitLVOutletDetailsLinearLayout = 2131099663;
            
            // aapt resource value: 0x7f060011
            public const int acceptVisitsVisitLVOutletPostcodeText = 2131099665;
            
            // aapt resource value: 0x7f060010
            public const int acceptVisitsVisitLVOutletText = 2131099664;
            
            // aapt resource value: 0x7f060013
            public const int acceptVisitsVisitLVRadioGroup = 2131099667;
            
            // aapt resource value: 0x7f060019
            public const int acceptVisitsVisitListView = 2131099673;
            
            // aapt resource value: 0x7f060018
            public const int acceptVisitsVisitSearchImageButton = 2131099672;
            
            // aapt resource value: 0x7f060017
            public const int acceptVisitsVisitSearchText = 2131099671;
            
            // aapt resource value: 0x7f06000b
            public const int baseLinearLayout = 2131099659;
            
            // aapt resource value: 0x7f06003c
            public const int contentFrame = 2131099708;
            
            // aapt resource value: 0x7f060058
            public const int getConnectionSettingsKeyCancelButton = 2131099736;
            
            // aapt resource value: 0x7f060056
            public const int getConnectionSettingsKeyText = 2131099734;
            
            // aapt resource value: 0x7f060055
            public const int getConnectionSettingsKeyTitle = 2131099733;
            
            // aapt resource value: 0x7f060057
            public const int getConnectionSettingsKeyValidateButton = 2131099735;
            
            // aapt resource value: 0x7f060025
            public const int getUnassignedVisitsCancelButton = 2131099685;
            
            // aapt resource value: 0x7f060023
            public const int getUnassignedVisitsFilterText = 2131099683;
            
            // aapt resource value: 0x7f060022
            public const int getUnassignedVisitsFilterTitle = 2131099682;
            
            // aapt resource value: 0x7f060024
            public const int getUnassignedVisitsGetVisitsButton = 2131099684;
            
            // aapt resource value: 0x7f060028
            public const int homeLogoutButton = 2131099688;
            
            // aapt resource value: 0x7f060027
            public const int homeSyncButton = 2131099687;
            
            // aapt resource value: 0x7f060026
            public const int homeWorkAllocationButton = 2131099686;
            
            // aapt resource value: 0x7f06003a
            public const int loadingPanel = 2131099706;
            
            // aapt resource value: 0x7f06002d
            public const int loginButton = 2131099693;
            
            // aapt resource value: 0x7f06002a
            public const int loginEmail = 2131099690;
            
            // aapt resource value: 0x7f060029
            public const int loginMessage = 2131099689;
            
            // aapt resource value: 0x7f06002b
            public const int loginPassword = 2131099691;
            
            // aapt resource value: 0x7f06002c
            public const int loginRememberMeCheckBox = 2131099692;
            
            // aapt resource value: 0x7f060032
            public const int outletAddressCountry = 2131099698;
            
            // aapt resource value: 0x7f060030
            public const int outletAddressNumberAndStreet = 2131099696;
            
            // aapt resource value: 0x7f060033
            public const int outletAddressPostcode = 2131099699;
            
            // aapt resource value: 0x7f06002f
            public const int outletAddressTitle = 2131099695;
            
            // aapt resource value: 0x7f060031
            public const int outletAddressTownCounty = 2131099697;
            
            // aapt resource value: 0x7f060036
            public const int outletBackButton = 2131099702;
            
            // aapt resource value: 0x7f06002e
            public const int outletChain = 2131099694;
            
            // aapt resource value: 0x7f060034
            public const int outletChainRef = 2131099700;
            
            // aapt resource value: 0x7f060035
            public const int outletOutletId = 2131099701;
            
            // aapt resource value: 0x7f060037
            public const int periodLVPeriodText = 2131099703;
            
            // aapt resource value: 0x7f060038
            public const int periodLVVisitsText = 2131099704;
            
            // aapt resource value: 0x7f060039
            public const int periodsListView = 2131099705;
            
            // aapt resource value: 0x7f060042
            public const int settingsCloseButton = 2131099714;
            
            // aapt resource value: 0x7f060041
            public const int settingsSaveSettingsButton = 2131099713;
            
            // aapt resource value: 0x7f06003f
            public const int settingsShowInactiveCampaignsCheckbox = 2131099711;
            
            // aapt resource value: 0x7f06003d
            public const int settingsSyncServerUrlDesc = 2131099709;
            
            // aapt resource value: 0x7f060006
            public const int space1 = 2131099654;
            
            // aapt resource value: 0x7f060002
            public const int space2 = 2131099650;
            
            // aapt resource value: 0x7f060004
            public const int space3 = 2131099652;
            
            // aapt resource value: 0x7f06003b
            public const int spinnerItemTextView = 2131099707;
            
            // aapt resource value: 0x7f060044
            public const int subjectDropDownProgressBar = 2131099716;
            
            // aapt resource value: 0x7f060045
            public const int subjectDropDownProgressTextView = 2131099717;
            
            // aapt resource value: 0x7f060043
            public const int subjectDropDownTextView = 2131099715;
            
            // aapt resource value: 0x7f060050
            public const int surveyQuestionGroupCompleteSurveyButton = 2131099728;
            
            // aapt resource value: 0x7f060047
            public const int surveyQuestionGroupDescription = 2131099719;
            
            // aapt resource value: 0x7f06004f
            public const int surveyQuestionGroupExitSurveyButton = 2131099727;
            
            // aapt resource value: 0x7f060046
            public const int surveyQuestionGroupLinearLayout = 2131099718;
            
            // aapt resource value: 0x7f06004e
            public const int surveyQuestionGroupListView = 2131099726;
            
            // aapt resource value: 0x7f060049
            public const int surveyQuestionGroupMandatoryQuestionsText = 2131099721;
            
            // aapt resource value: 0x7f060048
            public const int surveyQuestionGroupQuestionsText = 2131099720;
            
            // aapt resource value: 0x7f060051
            public const int syncBusyStatusText = 2131099729;
            
            // aapt resource value: 0x7f060054
            public const int syncCancelSyncButton = 2131099732;
            
            // aapt resource value: 0x7f060052
            public const int syncUploadProgressBar = 2131099730;
            
            // aapt resource value: 0x7f060053
            public const int syncUploadProgressText = 2131099731;
            
            // aapt resource value: 0x7f060040
            public const int tableLayout1 = 2131099712;
            
            // aapt resource value: 0x7f06003e
            public const int unlockButton = 2131099710;
            
            // aapt resource value: 0x7f06004d
            public const int visitDetailsCampaignBriefButton = 2131099725;
            
            // aapt resource value: 0x7f06004b
            public const int visitDetailsOutletAddressStreetTextBox = 2131099723;
            
            // aapt resource value: 0x7f06004c
            public const int visitDetailsOutletAddressTownTextBox = 2131099724;
            
            // aapt resource value: 0x7f06004a
            public const int visitDetailsOutletNameTextBox = 2131099722;
            
            // aapt resource value: 0x7f06005e
            public const int visitLVAddressButton = 2131099742;
            
            // aapt resource value: 0x7f06005f
            public const int visitLVCampaignText = 2131099743;
            
            // aapt resource value: 0x7f06005b
            public const int visitLVChainText = 2131099739;
            
            // aapt resource value: 0x7f060060
            public const int visitLVFutureVisitText = 2131099744;
            
            // aapt resource value: 0x7f06005a
            public const int visitLVOutletDetailsLinearLayout = 2131099738;
            
            // aapt resource value: 0x7f06005d
            public const int visitLVOutletPostcodeText = 2131099741;
            
            // aapt resource value: 0x7f06005c
            public const int visitLVOutletText = 2131099740;
            
            // aapt resource value: 0x7f060059
            public const int visitLVProgressIcon = 2131099737;
            
            // aapt resource value: 0x7f060061
            public const int visitLVStartVisitButton = 2131099745;
            
            // aapt resource value: 0x7f060063
            public const int visitSearchImageButton = 2131099747;
            
            // aapt resource value: 0x7f060062
            public const int visitSearchText = 2131099746;
            
            // aapt resource value: 0x7f060064
            public const int visitShowHideActivityButton = 2131099748;
            
            // aapt resource value: 0x7f060065
            public const int visitsListView = 2131099749;
            
            // aapt resource value: 0x7f060068
            public const int workAllocLVCampaignBriefButton = 2131099752;
            
            // aapt resource value: 0x7f060066
            public const int workAllocLVCampaignText = 2131099750;
            
            // aapt resource value: 0x7f060067
            public const int workAllocLVVisitsText = 2131099751;
            
            // aapt resource value: 0x7f060069
            public const int workAllocListView = 2131099753;
            
            // aapt resource value: 0x7f06006e
            public const int workInProgressCancelButton = 2131099758;
            
            // aapt resource value: 0x7f06006b
            public const int workInProgressProgressBar = 2131099755;
            
            // aapt resource value: 0x7f06006d
            public const int workInProgressProgressCircle = 2131099757;
            
            // aapt resource value: 0x7f06006c
            public const int workInProgressProgressText = 2131099756;
            
            // aapt resource value: 0x7f06006a
            public const int workInProgressTitle = 2131099754;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public partial class Layout {
            
            // aapt resource value: 0x7f030000
            public const int AboutView = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int AcceptVisitsCampaignList = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int AcceptVisitsCampaignScreen = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int AcceptVisitsVisitList = 2130903043;
            
            // aapt resource value: 0x7f030004
            public const int AcceptVisitsVisitScreen = 2130903044;
            
            // aapt resource value: 0x7f030005
            public const int ActionBarLayout = 2130903045;
            
            // aapt resource value: 0x7f030006
            public const int CameraScreen = 2130903046;
            
            // aapt resource value: 0x7f030007
            public const int EditText = 2130903047;
            
            // aapt resource value: 0x7f030008
            public const int EmptyLayout = 2130903048;
            
            // aapt resource value: 0x7f030009
            public const int GetUnassignedVisitsScreen = 2130903049;
            
            // aapt resource value: 0x7f03000a
            public const int HomeView = 2130903050;
            
            // aapt resource value: 0x7f03000b
            public const int LoginView = 2130903051;
            
            // aapt resource value: 0x7f03000c
            public const int OutletScreen = 2130903052;
            
            // aapt resource value: 0x7f03000d
            public const int PeriodList = 2130903053;
            
            // aapt resource value: 0x7f03000e
            public const int PeriodScreen = 2130903054;
            
            // aapt resource value: 0x7f03000f
            public const int ProgressBarCircle = 2130903055;
            
            // aapt resource value: 0x7f030010
            public const int server_spinner = 2130903056;
            
            // aapt resource value: 0x7f030011
            public const int server_spinnerdropdown = 2130903057;
            
            // aapt resource value: 0x7f030012
            public const int SettingsView = 2130903058;
            
            // aapt resource value: 0x7f030013
            public const int SpinnerDropDownItem = 2130903059;
            
            // aapt resource value: 0x7f030014
            public const int SpinnerItem = 2130903060;
            
            // aapt resource value: 0x7f030015
            public const int SplashScreenActivity = 2130903061;
            
            // aapt resource value: 0x7f030016
            public const int StartupView = 2130903062;
            
            // aapt resource value: 0x7f030017
            public const int SubjectDropDownItem = 2130903063;
            
            // aapt resource value: 0x7f030018
            public const int SurveyQuestionGroupList = 2130903064;
            
            // aapt resource value: 0x7f030019
            public const int SurveyQuestionGroupScreen = 2130903065;
            
            // aapt resource value: 0x7f03001a
            public const int SyncView = 2130903066;
            
            // aapt resource value: 0x7f03001b
            public const int UnlockCodeView = 2130903067;
            
            // aapt resource value: 0x7f03001c
            public const int VisitList = 2130903068;
            
            // aapt resource value: 0x7f03001d
            public const int VisitScreen = 2130903069;
            
            // aapt resource value: 0x7f03001e
            public const int WorkAllocationCampaignList = 2130903070;
            
            // aapt resource value: 0x7f03001f
            public const int WorkAllocationView = 2130903071;
            
            // aapt resource value: 0x7f030020
            public const int WorkInProgressScreen = 2130903072;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public partial class String {
            
            // aapt resource value: 0x7f040037
            public const int AcceptVisitsCampaignCampaignText = 2130968631;
            
            // aapt resource value: 0x7f040041
            public const int AcceptVisitsCampaignConfirmDeclineUnassignedVisitsForCampaign = 2130968641;
            
            // aapt resource value: 0x7f040040
            public const int AcceptVisitsCampaignGetCampaignBriefTitle = 2130968640;
            
            // aapt resource value: 0x7f04003f
            public const int AcceptVisitsCampaignGetCampaignsWithUnassignedVisitsLoadCancelled = 2130968639;
            
            // aapt resource value: 0x7f04003e
            public const int AcceptVisitsCampaignGetCampaignsWithUnassignedVisitsLoadSuccessful = 2130968638;
            
            // aapt resource value: 0x7f04003a
            public const int AcceptVisitsCampaignLVCampaignBriefButton = 2130968634;
            
            // aapt resource value: 0x7f04003b
            public const int AcceptVisitsCampaignLVDeclineCampaignButton = 2130968635;
            
            // aapt resource value: 0x7f040038
            public const int AcceptVisitsCampaignNumberDescText = 2130968632;
            
            // aapt resource value: 0x7f04003d
            public const int AcceptVisitsCampaignUnassignedVisitsTitle = 2130968637;
            
            // aapt resource value: 0x7f04003c
            public const int AcceptVisitsCampaignUnopenedCampaignBrief = 2130968636;
            
            // aapt resource value: 0x7f040039
            public const int AcceptVisitsCampaignViewUnassignedButton = 2130968633;
            
            // aapt resource value: 0x7f040047
            public const int AcceptVisitsVisitAcceptAllButton = 2130968647;
            
            // aapt resource value: 0x7f040048
            public const int AcceptVisitsVisitAcceptAllProgressTitle = 2130968648;
            
            // aapt resource value: 0x7f040052
            public const int AcceptVisitsVisitCancelSaveAcceptance = 2130968658;
            
            // aapt resource value: 0x7f040045
            public const int AcceptVisitsVisitConfirmAcceptanceButton = 2130968645;
            
            // aapt resource value: 0x7f040046
            public const int AcceptVisitsVisitConfirmSelectionProgressTitle = 2130968646;
            
            // aapt resource value: 0x7f040049
            public const int AcceptVisitsVisitDeclineAllButton = 2130968649;
            
            // aapt resource value: 0x7f04004a
            public const int AcceptVisitsVisitDeclineAllProgressTitle = 2130968650;
            
            // aapt resource value: 0x7f040044
            public const int AcceptVisitsVisitGetUnassignedButton = 2130968644;
            
            // aapt resource value: 0x7f04004b
            public const int AcceptVisitsVisitLVAcceptRadioButton = 2130968651;
            
            // aapt resource value: 0x7f04004d
            public const int AcceptVisitsVisitLVAddressButton = 2130968653;
            
            // aapt resource value: 0x7f04004c
            public const int AcceptVisitsVisitLVDeclineRadioButton = 2130968652;
            
            // aapt resource value: 0x7f04004f
            public const int AcceptVisitsVisitSaveComplete = 2130968655;
            
            // aapt resource value: 0x7f040050
            public const int AcceptVisitsVisitSaveCompleteSummary = 2130968656;
            
            // aapt resource value: 0x7f040051
            public const int AcceptVisitsVisitSaveCompleteSyncRequired = 2130968657;
            
            // aapt resource value: 0x7f04004e
            public const int AcceptVisitsVisitSaveOngoing = 2130968654;
            
            // aapt resource value: 0x7f040043
            public const int AcceptVisitsVisitSearchText = 2130968643;
            
            // aapt resource value: 0x7f040042
            public const int AcceptVisitsVisitVisitsText = 2130968642;
            
            // aapt resource value: 0x7f040015
            public const int Acknowledge = 2130968597;
            
            // aapt resource value: 0x7f04008f
            public const int ActionBarConfirmLogout = 2130968719;
            
            // aapt resource value: 0x7f04008b
            public const int ActionBarOptionsMenuAbout = 2130968715;
            
            // aapt resource value: 0x7f04008c
            public const int ActionBarOptionsMenuHome = 2130968716;
            
            // aapt resource value: 0x7f04008d
            public const int ActionBarOptionsMenuLogout = 2130968717;
            
            // aapt resource value: 0x7f04008e
            public const int ActionBarOptionsMenuSettings = 2130968718;
            
            // aapt resource value: 0x7f040013
            public const int All = 2130968595;
            
            // aapt resource value: 0x7f040001
            public const int ApplicationName = 2130968577;
            
            // aapt resource value: 0x7f04006c
            public const int AttachPhotos = 2130968684;
            
            // aapt resource value: 0x7f040035
            public const int CameraChoosePhoto = 2130968629;
            
            // aapt resource value: 0x7f040036
            public const int CameraDone = 2130968630;
            
            // aapt resource value: 0x7f040034
            public const int CameraTakePhoto = 2130968628;
            
            // aapt resource value: 0x7f040010
            public const int Cancel = 2130968592;
            
            // aapt resource value: 0x7f04006d
            public const int ChangePhoto = 2130968685;
            
            // aapt resource value: 0x7f040022
            public const int ErrorCouldNotOpenPdf = 2130968610;
            
            // aapt resource value: 0x7f040020
            public const int ErrorFailedWebserviceCall = 2130968608;
            
            // aapt resource value: 0x7f040021
            public const int ErrorGenericError = 2130968609;
            
            // aapt resource value: 0x7f040027
            public const int ErrorGroupValidationFailed = 2130968615;
            
            // aapt resource value: 0x7f040028
            public const int ErrorInvalidUserPostcode = 2130968616;
            
            // aapt resource value: 0x7f04001f
            public const int ErrorNoConnection = 2130968607;
            
            // aapt resource value: 0x7f040026
            public const int ErrorQuestionResponseNotValid = 2130968614;
            
            // aapt resource value: 0x7f040025
            public const int ErrorUnsupportedQuestion = 2130968613;
            
            // aapt resource value: 0x7f04000c
            public const int FailedLoginIncorrectDetails = 2130968588;
            
            // aapt resource value: 0x7f04000d
            public const int FailedLoginNoConnection = 2130968589;
            
            // aapt resource value: 0x7f04000e
            public const int FailedLoginUnknownError = 2130968590;
            
            // aapt resource value: 0x7f04009b
            public const int GetConnectionSettingsKeyHint = 2130968731;
            
            // aapt resource value: 0x7f04005e
            public const int GetUnassignedVisitCountCancelled = 2130968670;
            
            // aapt resource value: 0x7f04005d
            public const int GetUnassignedVisitCountProgressTitle = 2130968669;
            
            // aapt resource value: 0x7f04005f
            public const int GetUnassignedVisitDetailsProgressTitle = 2130968671;
            
            // aapt resource value: 0x7f040058
            public const int GetUnassignedVisitsCancelButton = 2130968664;
            
            // aapt resource value: 0x7f040054
            public const int GetUnassignedVisitsConfirmUnassignedVisitsLoad = 2130968660;
            
            // aapt resource value: 0x7f040055
            public const int GetUnassignedVisitsFilterText = 2130968661;
            
            // aapt resource value: 0x7f040056
            public const int GetUnassignedVisitsFilterTitle = 2130968662;
            
            // aapt resource value: 0x7f040057
            public const int GetUnassignedVisitsGetVisitsButton = 2130968663;
            
            // aapt resource value: 0x7f04005a
            public const int GetUnassignedVisitsLoadComplete = 2130968666;
            
            // aapt resource value: 0x7f040059
            public const int GetUnassignedVisitsLoadOngoing = 2130968665;
            
            // aapt resource value: 0x7f04005c
            public const int GetUnassignedVisitsLoadStopped = 2130968668;
            
            // aapt resource value: 0x7f04005b
            public const int GetUnassignedVisitsLoadSuccessful = 2130968667;
            
            // aapt resource value: 0x7f040053
            public const int GetUnassignedVisitsNoUnassignedVisitsFound = 2130968659;
            
            // aapt resource value: 0x7f040000
            public const int Hello = 2130968576;
            
            // aapt resource value: 0x7f04006e
            public const int Loading = 2130968686;
            
            // aapt resource value: 0x7f040006
            public const int LoginButton = 2130968582;
            
            // aapt resource value: 0x7f040004
            public const int LoginEmail = 2130968580;
            
            // aapt resource value: 0x7f040007
            public const int LoginErrorBlankEmail = 2130968583;
            
            // aapt resource value: 0x7f040008
            public const int LoginErrorBlankPassword = 2130968584;
            
            // aapt resource value: 0x7f040009
            public const int LoginLoggingInProgressTitle = 2130968585;
            
            // aapt resource value: 0x7f040005
            public const int LoginPassword = 2130968581;
            
            // aapt resource value: 0x7f04000b
            public const int LoginPasswordChangedMessage = 2130968587;
            
            // aapt resource value: 0x7f04000a
            public const int LoginRememberMe = 2130968586;
            
            // aapt resource value: 0x7f040003
            public const int LoginText = 2130968579;
            
            // aapt resource value: 0x7f040012
            public const int No = 2130968594;
            
            // aapt resource value: 0x7f040018
            public const int NotificationBarText = 2130968600;
            
            // aapt resource value: 0x7f040017
            public const int NotificationBarTitle = 2130968599;
            
            // aapt resource value: 0x7f040016
            public const int NotificationSentOn = 2130968598;
            
            // aapt resource value: 0x7f04000f
            public const int OK = 2130968591;
            
            // aapt resource value: 0x7f040061
            public const int OutletAddressTitle = 2130968673;
            
            // aapt resource value: 0x7f040065
            public const int OutletBack = 2130968677;
            
            // aapt resource value: 0x7f040063
            public const int OutletChain = 2130968675;
            
            // aapt resource value: 0x7f040062
            public const int OutletChainRef = 2130968674;
            
            // aapt resource value: 0x7f040064
            public const int OutletOutletId = 2130968676;
            
            // aapt resource value: 0x7f040029
            public const int PeriodPeriodsText = 2130968617;
            
            // aapt resource value: 0x7f04002a
            public const int PeriodSelectedCampaignText = 2130968618;
            
            // aapt resource value: 0x7f040079
            public const int RenderDateTimeButton = 2130968697;
            
            // aapt resource value: 0x7f04007a
            public const int RenderDropDownDummySelect = 2130968698;
            
            // aapt resource value: 0x7f04007c
            public const int RenderErrorDateTimeInFuture = 2130968700;
            
            // aapt resource value: 0x7f04007b
            public const int RenderErrorDateTimeInPast = 2130968699;
            
            // aapt resource value: 0x7f04007d
            public const int RenderErrorDateTimeNotProvided = 2130968701;
            
            // aapt resource value: 0x7f04007e
            public const int RenderErrorDateTimeWrongFormat = 2130968702;
            
            // aapt resource value: 0x7f040088
            public const int RenderErrorDropDownOptionMissing = 2130968712;
            
            // aapt resource value: 0x7f040087
            public const int RenderErrorMandatoryPhotosMissing = 2130968711;
            
            // aapt resource value: 0x7f040081
            public const int RenderErrorNumericIncorrectDps = 2130968705;
            
            // aapt resource value: 0x7f040086
            public const int RenderErrorNumericMaxValueExceeded = 2130968710;
            
            // aapt resource value: 0x7f040085
            public const int RenderErrorNumericMinValueExceeded = 2130968709;
            
            // aapt resource value: 0x7f040080
            public const int RenderErrorNumericNoDecimal = 2130968704;
            
            // aapt resource value: 0x7f040082
            public const int RenderErrorNumericNotANumber = 2130968706;
            
            // aapt resource value: 0x7f040084
            public const int RenderErrorNumericNotAnInt = 2130968708;
            
            // aapt resource value: 0x7f040083
            public const int RenderErrorNumericZeroNotAllowed = 2130968707;
            
            // aapt resource value: 0x7f040089
            public const int RenderErrorRadioButtonOptionMissing = 2130968713;
            
            // aapt resource value: 0x7f04007f
            public const int RenderErrorTextBoxBlank = 2130968703;
            
            // aapt resource value: 0x7f04008a
            public const int RenderErrorUnansweredMandatoryQuestions = 2130968714;
            
            // aapt resource value: 0x7f040078
            public const int RenderSurveyNext = 2130968696;
            
            // aapt resource value: 0x7f040076
            public const int RenderSurveyPause = 2130968694;
            
            // aapt resource value: 0x7f040077
            public const int RenderSurveyPrevious = 2130968695;
            
            // aapt resource value: 0x7f040066
            public const int SelectIcon = 2130968678;
            
            // aapt resource value: 0x7f040095
            public const int SettingsCloseButton = 2130968725;
            
            // aapt resource value: 0x7f040092
            public const int SettingsConnectionsTitle = 2130968722;
            
            // aapt resource value: 0x7f040091
            public const int SettingsEditGCSettingsButton = 2130968721;
            
            // aapt resource value: 0x7f040098
            public const int SettingsGcmRegistrationId = 2130968728;
            
            // aapt resource value: 0x7f040094
            public const int SettingsSaveSettingsButton = 2130968724;
            
            // aapt resource value: 0x7f040097
            public const int SettingsSettingsDidNotSave = 2130968727;
            
            // aapt resource value: 0x7f040096
            public const int SettingsSettingsSavedCorrectly = 2130968726;
            
            // aapt resource value: 0x7f04009a
            public const int SettingsShowInactiveCampaigns = 2130968730;
            
            // aapt resource value: 0x7f040093
            public const int SettingsSyncServerUrl = 2130968723;
            
            // aapt resource value: 0x7f040090
            public const int SettingsTitle = 2130968720;
            
            // aapt resource value: 0x7f040099
            public const int SettingsUserSettingsTitle = 2130968729;
            
            // aapt resource value: 0x7f040067
            public const int SurveyFinishSurvey = 2130968679;
            
            // aapt resource value: 0x7f040069
            public const int SurveyNextQuestion = 2130968681;
            
            // aapt resource value: 0x7f040068
            public const int SurveyPreviousQuestion = 2130968680;
            
            // aapt resource value: 0x7f040074
            public const int SurveyQuestionGroupCompleteSurvey = 2130968692;
            
            // aapt resource value: 0x7f040072
            public const int SurveyQuestionGroupDisabledCosOfRoutingHiding = 2130968690;
            
            // aapt resource value: 0x7f040073
            public const int SurveyQuestionGroupExitSurvey = 2130968691;
            
            // aapt resource value: 0x7f04006f
            public const int SurveyQuestionGroupHeader = 2130968687;
            
            // aapt resource value: 0x7f040071
            public const int SurveyQuestionGroupMandatoryQuestions = 2130968689;
            
            // aapt resource value: 0x7f040070
            public const int SurveyQuestionGroupQuestions = 2130968688;
            
            // aapt resource value: 0x7f04001e
            public const int SyncAcceptVisitsNeedsSync = 2130968606;
            
            // aapt resource value: 0x7f04001a
            public const int SyncCancelSyncButton = 2130968602;
            
            // aapt resource value: 0x7f04001b
            public const int SyncCancelSyncPrompt = 2130968603;
            
            // aapt resource value: 0x7f04001c
            public const int SyncCancelled = 2130968604;
            
            // aapt resource value: 0x7f04001d
            public const int SyncSuccessful = 2130968605;
            
            // aapt resource value: 0x7f04006a
            public const int SyncText = 2130968682;
            
            // aapt resource value: 0x7f040019
            public const int SyncWarningText = 2130968601;
            
            // aapt resource value: 0x7f040014
            public const int UploadError = 2130968596;
            
            // aapt resource value: 0x7f040033
            public const int VisitHideCampaignColumn = 2130968627;
            
            // aapt resource value: 0x7f04002e
            public const int VisitLVAddressButton = 2130968622;
            
            // aapt resource value: 0x7f040030
            public const int VisitLVFutureVisit = 2130968624;
            
            // aapt resource value: 0x7f04002f
            public const int VisitLVStartVisitButton = 2130968623;
            
            // aapt resource value: 0x7f040031
            public const int VisitSearchText = 2130968625;
            
            // aapt resource value: 0x7f04002c
            public const int VisitSelectedCampaignText = 2130968620;
            
            // aapt resource value: 0x7f04002d
            public const int VisitSelectedPeriodText = 2130968621;
            
            // aapt resource value: 0x7f040032
            public const int VisitShowCampaignColumn = 2130968626;
            
            // aapt resource value: 0x7f04002b
            public const int VisitVisitsText = 2130968619;
            
            // aapt resource value: 0x7f04006b
            public const int Welcome = 2130968683;
            
            // aapt resource value: 0x7f040023
            public const int WorkAllocCampaignText = 2130968611;
            
            // aapt resource value: 0x7f040024
            public const int WorkAllocLVCampaignBriefButton = 2130968612;
            
            // aapt resource value: 0x7f040060
            public const int WorkInProgressCancelButton = 2130968672;
            
            // aapt resource value: 0x7f040011
            public const int Yes = 2130968593;
            
            // aapt resource value: 0x7f040002
            public const int library_name = 2130968578;
            
            // aapt resource value: 0x7f040075
            public const int visitDetailsCampaignBriefButton = 2130968693;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }
        
        public partial class Style {
            
            // aapt resource value: 0x7f050003
            public const int AppTheme = 2131034115;
            
            // aapt resource value: 0x7f050005
            public const int CustomActionBarStyle = 2131034117;
            
            // aapt resource value: 0x7f050006
            public const int CustomPopupMenuStyle = 2131034118;
            
            // aapt resource value: 0x7f050007
            public const int DialogStyle = 2131034119;
            
            // aapt resource value: 0x7f050008
            public const int GenericProgressBackground = 2131034120;
            
            // aapt resource value: 0x7f050009
            public const int GenericProgressIndicator = 2131034121;
            
            // aapt resource value: 0x7f050002
            public const int LargeText = 2131034114;
            
            // aapt resource value: 0x7f050001
            public const int MediumText = 2131034113;
            
            // aapt resource value: 0x7f050000
            public const int SmallText = 2131034112;
            
            // aapt resource value: 0x7f050004
            public const int WindowTitleBackground = 2131034116;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public partial class Styleable {
            
            public static int[] MvxBinding = new int[] {
                    2130771968,
                    2130771969};
            
            // aapt resource value: 0
            public const int MvxBinding_MvxBind = 0;
            
            // aapt resource value: 1
            public const int MvxBinding_MvxLang = 1;
            
            public static int[] MvxControl = new int[] {
                    2130771970};
            
            // aapt resource value: 0
            public const int MvxControl_MvxTemplate = 0;
            
            public static int[] MvxImageView = new int[] {
                    2130771973};
            
            // aapt resource value: 0
            public const int MvxImageView_MvxSource = 0;
            
            public static int[] MvxListView = new int[] {
                    2130771971,
                    2130771972};
            
            // aapt resource value: 1
            public const int MvxListView_MvxDropDownItemTemplate = 1;
            
            // aapt resource value: 0
            public const int MvxListView_MvxItemTemplate = 0;
            
            static Styleable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable() {
            }
        }
    }
}
#pragma warning restore 1591
