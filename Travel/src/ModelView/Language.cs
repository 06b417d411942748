/*
 * Builds the whole set of interface texts for the app in English or Arabic, all at once, in the
 * constructor. Each text is a plain string member. Screens read the member they need, so a missing
 * assignment shows up as a null label rather than an error. Two texts include the allowed ordering
 * distance from shared App state, which is read once at construction. That shared state has to be
 * loaded before any instance is created.
 */
namespace Travel.ModelView
{
    /// <summary>
    /// Interface texts for one language, fixed when the object is built. A language change needs a
    /// new instance.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Internal, so only code in this assembly can read the logout text, unlike the public
        /// members below.
        /// </summary>
        internal string logout { get; set; }
        public string noDataInBooknig { get; set; }
        public string confirmbooking { get; set; }
        /// <summary>
        /// method1 and method2 are the two choices offered under the SearchWay prompt. method1 is
        /// automatic search and method2 is manual search, in the same order in both languages.
        /// </summary>
        public string method1 { get; set; }
        public string method2 { get; set; }
        /// <summary>
        /// Despite its name, PhoneOrEmail holds a phone-number prompt in both branches. Password
        /// holds a prompt for a code, not a password.
        /// </summary>
        public string PhoneOrEmail { get; set; }
        public string Password { get; set; }
        public string Loginbtn { get; set; }
        public string RegisterBtn { get; set; }
        /// <summary>
        /// Non-public setters mean these values are assigned only inside this assembly, here in the
        /// constructor.
        /// </summary>
        public string AutoLogin { get; internal set; }
        public string Remember { get; internal set; }

        /// <summary>
        /// carLicense, NameDriver, Numberseats and Distanceyou are caption prefixes for driver and
        /// car details, with the value shown after them.
        /// </summary>
        public string carLicense { get; set; }

        
        public string NameDriver { get; set; }
        public string Numberseats { get; set; }
        public string Distanceyou { get; set; }
        public string OrderNow { get; set; }
        public string mybookings { get; set; }
        public string Home { get; set; }
        public string MyProfile { get; set; }
        public string RequestSent { get; set; }
        public string Confirmation { get; set; }
        /// <summary>
        /// OK through Cancel have private setters, so nothing outside this class can change them
        /// once the constructor has run.
        /// </summary>
        public string OK { get; private set; }
        public string RequestSent3 { get; private set; }
        public string RequestSent4 { get; private set; }
        public string RequestSent2 { get; private set; }
        public string SearchWay { get; private set; }
        public string Cancel { get; private set; }
        /// <summary>
        /// NoCarBody and RequestSent6 both say no vehicle was found nearby. RequestSent6 adds "in
        /// this section", so the wording depends on which case the caller reports.
        /// </summary>
        public string NoCarBody { get; internal set; }
        public string LangLabel { get; internal set; }
        /// <summary>
        /// RequestSent5 is the only text besides its Arabic counterpart that holds a runtime value.
        /// A later change to the allowed distance is not reflected in an instance that already
        /// exists.
        /// </summary>
        public string RequestSent5 { get; internal set; }
        public string RequestSent6 { get; internal set; }
        public string SelectService { get; set; }
        public string CustomerName { get; set; }
        public string TripDate { get; set; }
        public string status { get; set; }
        public string StartTrip { get; set; }
        public string EndTrip { get; set; }
        public string GoCustromer { get; set; }
        public string yourRqgustDone { get; set; }
        public string yourRqgustCancelFromDriver { get; set; }
        public string PhoneNumberDriver { get; set; }
        public string PhoneNumberCustomer { get; set; }
        public string Price { get; set; }
        public string TotalDistance { get; set; }
        public string Camera { get; set; }
        public string Fromstudio { get; set; }
        public string Choose { get; set; }
        /// <summary>
        /// seatNo is assigned in both branches like every other member, even though its English
        /// text matches Numberseats.
        /// </summary>
        public string seatNo { get; private set; }
        public string UserName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string RePassword { get; set; }
        /// <summary>
        /// Feedback is assigned near the end of the English branch but early in the Arabic one.
        /// Both branches set it, so order inside a branch does not matter.
        /// </summary>
        public string Feedback { get; internal set; }
        public string MyOrder { get; internal set; }
        public string Register { get; internal set; }
        public string Jounus { get; internal set; }
        public string CallUS { get; internal set; }
        public string EmptyEmailOrPassword { get; internal set; }
        public string EnabelGPS { get; internal set; }
        public string Enabel { get; internal set; }
        public string No { get; internal set; }
        public string Condations { get; internal set; }
        public string GoingingTo { get; internal set; }
        public string AutoBookingTitle { get; internal set; }
        /// <summary>
        /// Arabic and English each hold a language name written in the language being built, for a
        /// picker titled by SelectLanguage.
        /// </summary>
        public string Arabic { get; internal set; }
        public string English { get; internal set; }
        public string SelectLanguage { get; internal set; }
        public string Rent { get; internal set; }
        public string Setting { get; internal set; }
        /// <summary>
        /// From and To end with a colon and spaces, so the place name can be appended directly.
        /// </summary>
        public string From { get; internal set; }
        public string To { get; internal set; }
        public string Cash { get; internal set; }
        /// <summary>
        /// Cash is the only payment choice text here, and PaymentMathod is the heading shown above
        /// it.
        /// </summary>
        public string PaymentMathod { get; internal set; }
        /// <summary>
        /// This is a field, not a property, so data bindings cannot read it.
        /// </summary>
        internal string lblTotalDistance;
        /// <summary>
        /// lblTotalAmount and lblAmountMusure go together, prefix and currency unit, around an
        /// amount. lblTotalDistance and lblDistanceMusure play the same role for distance.
        /// </summary>
        public string lblTotalAmount { get; internal set; }
        public string lblDistanceMusure { get; private set; }
        public string lblAmountMusure { get; private set; }
        /// <summary>
        /// TryAgain is a general error text, separate from RequestSent2, which is specific to
        /// sending a request.
        /// </summary>
        public string TryAgain { get; private set; }

        /// <summary>
        /// langId 1 builds English and any other value builds Arabic. Both branches assign the same
        /// set of members, so a new text must be added to both.
        /// </summary>
        public Language(int langId)
        {

            // This is the same test getStatusString uses on App.LangID: 1 means English and
            // anything else means Arabic. Passing App.LangID here keeps status texts and these
            // labels in the same language.
            if (langId == 1) {
                yourRqgustCancelFromDriver = "Your Request Canceled From Driver";
                TryAgain = "Something went wrong, try again";
                this.From = "Trip From : ";
                this.To = "Trip To : ";
                logout = "logout";
                this.Setting = "Setting";
                this.Rent = "Rent";
                this.SelectLanguage = "Select Language";
                this.English = "English";
                this.Arabic = "Arabic";
                // The title ends with " ." as written, so any code that changes the dots must
                // start from this exact text.
                this.AutoBookingTitle = "Searching .";
                this.GoingingTo = "Opening Trip";
                this.Condations = "Terms and Conditions";
                this.No = "No";
                this.Enabel = "Enable";
                // EnabelGPS is the message body. Enabel and No are its two button texts, so the
                // three are meant to be shown together.
                this.EnabelGPS = "Please enable Location Services to allow to find your location.";
                this.EmptyEmailOrPassword = "Please Enter Code ";
                this.CallUS = "Call US";
                this.Jounus = "Join Us";
                this.Register = "Register";
                this.MyOrder = "My Orders";
                this.UserName = "User Name";
                this.Phone = "Phone No.";
                this.Email = "Enter Email";
                this.RePassword = "Re-Enter Password";
                this.Camera = "Camera";

                GoCustromer = "Going To Customer";
                this.EndTrip = "End Trip";
                PhoneNumberCustomer = "Customer Phone ";
                PhoneNumberDriver = "Driver Phone ";
                this.StartTrip = "Start Trip";
                this.status = "Trip Status";
                this.TripDate = "Date OF Trip";
                noDataInBooknig = "No Booking Found";

                // Login takes a phone number and a code, and Loginbtn submits it as verification,
                // which is why EmptyEmailOrPassword also asks for a code.
                PhoneOrEmail = "Phone No.";
                Password = "Enter Code";
                Loginbtn = "Verify";
                // seatNo and Numberseats carry the same English text.
                seatNo = "Number of seats :";
                RegisterBtn = "Sign UP Now";
                Remember = "Remember Password";
                AutoLogin = "Auto Login";
                CustomerName = "Customer Name";


                carLicense = "car License :";
                NameDriver = "Driver Name :";
                Numberseats = "Number of seats :";
                Distanceyou = "Distance from you :";
                OrderNow = "Order Now";
                mybookings = "My Bookings";
                Home = "Home";
                MyProfile = "My Profile";

                // The one-minute wait matches the timeout described in RequestSent3.
                RequestSent = "Your Request Is Sent . please wait 1 minute ";
                Confirmation = "Confirmation !";


                OK = "OK";
                // RequestSent3 says a request can move to another driver after one minute.
                // RequestSent4 says a driver who did not accept the first request cannot be sent
                // another one that day.
                RequestSent3 = "A driver request was sent. If the application is not accepted within a minute, you can send it to another driver";
                RequestSent4 = "You can not send this driver during the day because he did not accept your application for the first";
                // RequestSent2 reports a failed send, while RequestSent and RequestSent3 confirm a
                // successful one.
                RequestSent2 = "Error while sending your request";
                this.confirmbooking = "Confirm Booking";
                SearchWay = "Select the search method";
                method1 = "Auto search";
                method2 = "Manual search";
                Cancel = "Cancel";
                NoCarBody = "No Motor near you. Please try again";

                // LangLabel names the language currently built, not the one to switch to.
                LangLabel = "English";
                // App.AppConstraint must already be set before construction, or this line throws.
                // Its distance is copied into the text only once.
                RequestSent5 = "You can not order a car away from you " + App.AppConstraint.AllowDistanse + " KM";
                RequestSent6 = "There is no car near you in this section";
                SelectService = "Select Services";
                yourRqgustDone = "Your request has been accepted. Now the driver is moving to you.";
                // Price and TotalDistance are prefixes, with the value appended after them.
                Price = "Total Pirice : ";
                TotalDistance = "Distance : ";


                



               // Choose, Fromstudio and Camera label a choice of image source: pick from the
               // gallery or take a photo.
               Choose = "Choose";
                Fromstudio = "Gallery";
                Feedback = "Feedback";

                Cash = "Cash";
                PaymentMathod = "Payment method";
                // lblTotalDistance is assigned like the properties, but as a field it is also
                // reachable from code in this assembly only.
                lblTotalDistance = "Total Distance  : ";
                lblTotalAmount = "Total Amount : ";
                // Units match the km from Getdistance and the SDG prices in GetCarTypeList.
                lblDistanceMusure = "KM";
                lblAmountMusure = "SDG";

            }
            else {


                // The Arabic branch assigns members in a different order from the English branch.
                // To check that both branches match, compare them by member name, not by position.
                yourRqgustCancelFromDriver = "تم إلغاء طلبك من السائق";
                TryAgain = "حدث خطأ ما حاول مرة اخري";
                this.From = "الرحلة من :   ";
                this.To = "الرحلة الي :  ";
                logout = "تسجيل خروج";
                this.Rent = "أجرة";
                this.Setting =  "الاعدادات";
                this.SelectLanguage = "اختار اللغة";
                this.English = "انجليزي";
                this.Arabic = "عربي";
              
                this.AutoBookingTitle = "جاري البحث .";
                this.GoingingTo = "رحلة مفتوحة  ";
                this.Condations = "الأحكام والشروط";
                this.No = "لا";
                // In Arabic, Enabel names GPS directly, while the English text is the plain word
                // "Enable". Either one works as the action button under EnabelGPS.
                this.Enabel = "فتح ال GPS";
                this.EnabelGPS = "يرجى تمكين خدمات الموقع للسماح للعثور على موقعك.";
                this.EmptyEmailOrPassword = "رجاءاً ادخل الكود";
                this.CallUS = "اتصل بنا";
                this.Jounus = "إنضم إلينا";
                this.Register = "تسجيل";
                this.Feedback = "ملاحظات واقترحات";
                this.MyOrder = "طلباتي";
                this.UserName = "اسم المستخدم";
                this.Phone = "رقم التلفون";
                this.Email = "البريد الالكتروني";
                this.RePassword = "إعادة كلمة المرور";
                this.seatNo = "عدد المقاعد";
                this.Choose = "اختار";
                this.Fromstudio = "من الاستوديو";
                this.Camera = "كاميرا";
                // This text is English in the Arabic branch as well.
                GoCustromer = "Going To Customer";
                PhoneNumberCustomer = "تلفون الزبون ";
                PhoneNumberDriver = "تلفون السائق ";
                this.EndTrip = "إنهاء الرحلة";
                this.StartTrip = "بدء الرحلة";
                TotalDistance = "المسافة الكلية : ";
                this.status = "حالة الرحلة";
                this.TripDate = "تاريخ الرحلة";
                this.CustomerName = "اسم الزبون";
                noDataInBooknig = "لا توجد حجوزات";

                PhoneOrEmail = "ادخل رقم الهاتف  ";
                Password = "ادخل الكود";
                Loginbtn = "تحقق";
                RegisterBtn = "سجل الان";
                Remember = "تذكر كلمة المرور";
                AutoLogin = "تسجيل دخول تلقائى";

                carLicense = "رخصة السيارة:";
                NameDriver = "اسم السائق ";
                Numberseats = "عدد المقاعد :";
                Distanceyou = "المسافة منك :";
                OrderNow = "اطلب الان";
                mybookings = "حُجزاتي";
                Price = "تكلفة الرحلة الكلية : ";
                Home = "الصفحة الرئيسية";
                MyProfile = "ملفي الشخصي";
                // This keeps the one-minute wait of the English RequestSent, so the two languages
                // promise the same timeout.
                RequestSent = "تم إرسال طلبك. يرجى الانتظار 1 دقيقة";
                Confirmation = "التأكيد !"; 

                OK = "تم";
                RequestSent3 = "تم ارسال طلب سائق . اذا لم يقبل الطلب خلال دقيقة يمكنك الارسال لسائق اخر";
                RequestSent4 = "لا يمكنك ارسال لهذا السائق خلال اليوم لانه لم يقبل طلبك لاول";
                RequestSent2 = "حدث خطأ أثناء إرسال طلبك";
                this.confirmbooking = "تأكيد الحجز";
                SearchWay = "تحديد طريقة البحث";
                method1 = "بحث تلقائي";
                method2 = "بحث يدوي";
                Cancel = "إلغاء";
                NoCarBody = "لا يوجد موتر  بالقرب منك حاول مرة اخري";

                // As in English, LangLabel is the current language's own name, so it can show
                // which language is active.
                LangLabel = "عــربي";
                // Same dependency on App.AppConstraint as the English branch.
                RequestSent5 = "  لايمكن طلب موتر تبعد منك اكثر من " + App.AppConstraint.AllowDistanse + "KM";
                RequestSent6 = "لا يوجد موتر بالقرب منك في هذا القسم";
                SelectService = "اختار الخدمة";
                yourRqgustDone = "تم قبول طلبك . الان السائق متحرك اليك";

                Cash = "نقداً";
                PaymentMathod = "طريقة الدفع";
                lblTotalDistance = "المسافة الكلية : ";
                lblTotalAmount =  " المبلغ الكلي : ";
                // The Arabic unit texts stand for the same kilometre and currency units as the
                // English "KM" and "SDG", so the values shown beside them need no conversion when
                // the language changes.
                lblDistanceMusure = "كم";
                lblAmountMusure = "جنيه";

            }

        }
    }
}
