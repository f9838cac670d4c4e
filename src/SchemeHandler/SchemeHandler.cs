/*
 * Serves the app's pages, scripts, styles, images and fonts from resources compiled into the
 * assembly, for a CefSharp browser, so no file or network fetch is needed. ProcessRequest takes
 * the URL's path and looks it up in three static tables in turn: text, then bitmaps, then raw
 * bytes. On a hit, it fills a MemoryStream and a MIME type on a background task and then tells CEF
 * to continue. CEF then calls GetResponseHeaders, which reports the length, a 200 status and that
 * MIME type. After that it calls ReadResponse repeatedly to copy the stream out until no bytes
 * remain. The two instance fields carry one request's response from the first call to the later
 * ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CefSharp;
using MELLETRA.Properties;

namespace MELLETRA.SchemeHandler
{
    using Resources = MELLETRA.Properties.Resources;
    /// <summary>
    /// Each of the three static tables is filled once, by a collection initializer, when the type
    /// is first used. The tables map an absolute URL path, with a leading slash and exact case, to
    /// resource content. Because the initializer calls Add, listing a path twice in one table makes
    /// the type initializer throw, and then no request can be served. The same path placed in two
    /// tables is allowed, but only the table checked first in ProcessRequest is ever used for it.
    /// </summary>
    class SchemeHandler : IResourceHandler
    {
        /// <summary>
        /// url地址集
        /// </summary>
        private static readonly IDictionary<string, string> ResourceDictionary = new Dictionary<string, string>()
        {
            { "/assignmentCorrect_list.html", Resources.html_assignmentCorrect_list },
            { "/assignmentHistory_list.html", Resources.html_assignmentHistory_list },
            { "/assignmentNew_list.html", Resources.html_assignmentNew_list },
            { "/assignmentCorrect_list2.html", Resources.html_assignmentCorrect_list2 },
            { "/assignmentHistory_list2.html", Resources.html_assignmentHistory_list2 },
            { "/assignmentNew_list2.html", Resources.html_assignmentNew_list2 },
            { "/correct_homework.html", Resources.html_correct_homework },
            { "/do_homework.html", Resources.html_do_homework },
            { "/do_homework2.html", Resources.html_do_homework2_html },
            { "/error_question.html", Resources.html_error_question },
            { "/error_subjectset.html", Resources.html_error_subjectset },
            { "/look_homework.html", Resources.html_look_homework },
            { "/select_school.html", Resources.html_select_school },
            { "/scan_my.html", Resources.html_scan_my },
            { "/scan_local.html", Resources.html_scan_local },
            { "/student_register.html", Resources.html_student_register },
            { "/user_findpwd.html", Resources.html_user_findpwd },
            { "/user_loading.html", Resources.html_user_loading },
            { "/user_login.html", Resources.html_user_login },
            { "/usercenter_feedback.html", Resources.html_usercenter_feedback },
            { "/usercenter_info.html", Resources.html_usercenter_info },
            { "/usercenter_help.html", Resources.html_usercenter_help },
            { "/usercenter_myclass.html", Resources.html_usercenter_myclass },
            { "/usercenter_myclass_join.html", Resources.html_usercenter_myclass_join },
            { "/usercenter_pass.html", Resources.html_usercenter_pass },
            { "/assignment_view.html", Resources.html_assignment_view },
            { "/usercenter_myvote_join.html", Resources.html_usercenter_myvote_join },
            { "/usercenter_classvote.html", Resources.html_usercenter_classvote },
            { "/error_question_practice.html", Resources.html_error_question_practice },
            { "/fault_analysis.html", Resources.html_fault_analysis },


            //css资源
            { "/css/bkb-student.css", Resources.css_bkb_student_css },
            { "/css/bootstrap_theme.min.css", Resources.css_bootstrap_theme_min_css },
            { "/css/bootstrap.min.css", Resources.css_bootstrap_min_css },
            { "/css/correct_homework.css", Resources.css_correct_homework_css },
            { "/css/exam_examcenter.css", Resources.css_exam_examcenter_css },
            { "/css/all_button.css", Resources.css_all_button_css },
            { "/css/jquery_canvas.css", Resources.plugin_jquery_canvas_css },
            //脚本资源
            { "/plugin/bootstrap.min.js", Resources.plugin_bootstrap_min_js },
            { "/plugin/jquery.js", Resources.plugin_jquery_js },
            { "/plugin/jquery.slimscroll.min.js", Resources.plugin_jquery_slimscroll_min_js },
            { "/plugin/jquery.validate.min.js", Resources.plugin_jquery_validate_min_js },
            { "/plugin/json_tree.js", Resources.plugin_json_tree_js },
            { "/plugin/knockout.js", Resources.plugin_knockout_js },
            { "/plugin/paging.js", Resources.plugin_paging_js },
            { "/plugin/template_web.js", Resources.plugin_template_web_js },
            { "/plugin/webapi.js", Resources.plugin_webapi_js },
            { "/plugin/jquery_canvas.js", Resources.plugin_jquery_canvas_js },
            { "/plugin/html2canvas.min.js", Resources.plugin_html2canvas_min_js },

            //plugin/ckeditor
            { "/plugin/ckeditor/build-config.js", Resources.plugin_ckeditor_build_config_js },
            { "/plugin/ckeditor/ckeditor.js", Resources.plugin_ckeditor_ckeditor_js },
            { "/plugin/ckeditor/config.js", Resources.plugin_ckeditor_config_js },
            { "/plugin/ckeditor/contents.css", Resources.plugin_ckeditor_contents_css },
            { "/plugin/ckeditor/styles.js", Resources.plugin_ckeditor_styles_js },
            { "/plugin/ckeditor/adapters/jquery.js", Resources.plugin_ckeditor_adapters_jquery_js },
            { "/plugin/ckeditor/lang/en.js", Resources.plugin_ckeditor_lang_en_js },
            { "/plugin/ckeditor/lang/zh-cn.js", Resources.plugin_ckeditor_lang_zh_cn_js },


            { "/plugin/ckeditor/plugins/autogrow/plugin.js", Resources.plugin_ckeditor_plugins_autogrow_plugin_js },
            { "/plugin/ckeditor/plugins/autogrow/samples/autogrow.html", Resources.plugin_ckeditor_plugins_autogrow_samples_autogrow_html },
            { "/plugin/ckeditor/plugins/base64image/plugin.js", Resources.plugin_ckeditor_plugins_base64image_plugin_js },
            { "/plugin/ckeditor/plugins/base64image/dialogs/base64image.js", Resources.plugin_ckeditor_plugins_base64image_dialogs_base64image_js },
            { "/plugin/ckeditor/plugins/base64image/lang/en.js", Resources.plugin_ckeditor_plugins_base64image_lang_en_js },
            { "/plugin/ckeditor/plugins/base64image/lang/zh-cn.js", Resources.plugin_ckeditor_plugins_base64image_lang_zh_cn_js },
            { "/plugin/ckeditor/plugins/base64image/lang/zh.js", Resources.plugin_ckeditor_plugins_base64image_lang_zh_js },
            { "/plugin/ckeditor/plugins/dialog/dialogDefinition.js", Resources.plugin_ckeditor_plugins_dialog_dialogDefinition_js },
            { "/plugin/ckeditor/plugins/image/dialogs/image.js", Resources.plugin_ckeditor_plugins_image_dialogs_image_js },
            { "/plugin/ckeditor/plugins/image2/dialogs/image2.js", Resources.plugin_ckeditor_plugins_image2_dialogs_image2_js },
            { "/plugin/ckeditor/plugins/mathjax/dialogs/mathjax.js", Resources.plugin_ckeditor_plugins_mathjax_dialogs_mathjax_js },
            { "/plugin/ckeditor/plugins/mousefont/plugin.js", Resources.plugin_ckeditor_plugins_mousefont_plugin_js },
            { "/plugin/ckeditor/plugins/mouseimg/plugin.js", Resources.plugin_ckeditor_plugins_mouseimg_plugin_js },
            { "/plugin/ckeditor/plugins/pastefromword/filter/default.js", Resources.plugin_ckeditor_plugins_pastefromword_filter_default_js },
            { "/plugin/ckeditor/plugins/scayt/dialogs/dialog.css", Resources.plugin_ckeditor_plugins_scayt_dialogs_dialog_css },
            { "/plugin/ckeditor/plugins/scayt/dialogs/options.js", Resources.plugin_ckeditor_plugins_scayt_dialogs_options_js },
            { "/plugin/ckeditor/plugins/scayt/dialogs/toolbar.css", Resources.plugin_ckeditor_plugins_scayt_dialogs_toolbar_css },
            { "/plugin/ckeditor/plugins/scayt/skins/moono-lisa/scayt.css", Resources.plugin_ckeditor_plugins_scayt_skins_moono_lisa_scayt_css },
            { "/plugin/ckeditor/plugins/table/dialogs/table.js", Resources.plugin_ckeditor_plugins_table_dialogs_table_js },
            { "/plugin/ckeditor/plugins/tableselection/styles/tableselection.css", Resources.plugin_ckeditor_plugins_tableselection_styles_tableselection_css },
            { "/plugin/ckeditor/plugins/tabletools/dialogs/tableCell.js", Resources.plugin_ckeditor_plugins_tabletools_dialogs_tableCell_js },
            { "/plugin/ckeditor/plugins/wsc/dialogs/ciframe.html", Resources.plugin_ckeditor_plugins_wsc_dialogs_ciframe_html },
            { "/plugin/ckeditor/plugins/wsc/dialogs/tmpFrameset.html", Resources.plugin_ckeditor_plugins_wsc_dialogs_tmpFrameset_html },
            { "/plugin/ckeditor/plugins/wsc/dialogs/wsc.css", Resources.plugin_ckeditor_plugins_wsc_dialogs_wsc_css },
            { "/plugin/ckeditor/plugins/wsc/dialogs/wsc.js", Resources.plugin_ckeditor_plugins_wsc_dialogs_wsc_js },
            { "/plugin/ckeditor/plugins/wsc/dialogs/wsc_ie.js", Resources.plugin_ckeditor_plugins_wsc_dialogs_wsc_ie_js },
            { "/plugin/ckeditor/plugins/wsc/skins/moono-lisa/wsc.css", Resources.plugin_ckeditor_plugins_wsc_skins_moono_lisa_wsc_css },

            { "/plugin/ckeditor/skins/moono-lisa/dialog.css", Resources.plugin_ckeditor_skins_moono_lisa_dialog_css },
            { "/plugin/ckeditor/skins/moono-lisa/dialog_ie.css", Resources.plugin_ckeditor_skins_moono_lisa_dialog_ie_css },
            { "/plugin/ckeditor/skins/moono-lisa/dialog_ie8.css", Resources.plugin_ckeditor_skins_moono_lisa_dialog_ie8_css },
            { "/plugin/ckeditor/skins/moono-lisa/dialog_iequirks.css", Resources.plugin_ckeditor_skins_moono_lisa_dialog_iequirks_css },
            { "/plugin/ckeditor/skins/moono-lisa/editor.css", Resources.plugin_ckeditor_skins_moono_lisa_editor_css },
            { "/plugin/ckeditor/skins/moono-lisa/editor_gecko.css", Resources.plugin_ckeditor_skins_moono_lisa_editor_gecko_css },
            { "/plugin/ckeditor/skins/moono-lisa/editor_ie.css", Resources.plugin_ckeditor_skins_moono_lisa_editor_ie_css },
            { "/plugin/ckeditor/skins/moono-lisa/editor_ie8.css", Resources.plugin_ckeditor_skins_moono_lisa_editor_ie8_css },
            { "/plugin/ckeditor/skins/moono-lisa/editor_iequirks.css", Resources.plugin_ckeditor_skins_moono_lisa_editor_iequirks_css },


            //plugin/layer
            { "/plugin/layer/layer.js", Resources.plugin_layer_layer_js },
            { "/plugin/layer/skin/default/layer.css", Resources.plugin_layer_skin_default_layer_css },

            //plugin/LokiJS
            { "/plugin/LokiJS/loki_indexed_adapter.min.js", Resources.plugin_LokiJS_loki_indexed_adapter_min_js },
            { "/plugin/LokiJS/lokijs.min.js", Resources.plugin_LokiJS_lokijs_min_js },

            //plugin/moment
            { "/plugin/moment/moment.min.js", Resources.plugin_moment_moment_min_js },

            //plugin/Wdatepicker
            { "/plugin/Wdatepicker/calendar.js", Resources.plugin_Wdatepicker_calendar_js },
            { "/plugin/Wdatepicker/WdatePicker.js", Resources.plugin_Wdatepicker_WdatePicker_js },
            { "/plugin/Wdatepicker/lang/zh_cn.js", Resources.plugin_Wdatepicker_lang_zh_cn_js },
            { "/plugin/Wdatepicker/skin/WdatePicker.css", Resources.plugin_Wdatepicker_skin_WdatePicker_css },
            { "/plugin/Wdatepicker/skin/default/datepicker.css", Resources.plugin_Wdatepicker_skin_default_datepicker_css },
            { "/plugin/Wdatepicker/skin/whyGreen/datepicker.css", Resources.plugin_Wdatepicker_skin_whyGreen_datepicker_css },

            //plugin/ztree
            { "/plugin/ztree/jquery.ztree.all.min.js", Resources.plugin_ztree_jquery_ztree_all_min_js },
            { "/plugin/ztree/zTreeStyle.css", Resources.plugin_ztree_zTreeStyle_css },

            { "/plugin/echarts.min.js", Resources.plugin_echarts_min_js }

        };


        /// <summary>
        /// Bitmap
        /// </summary>
        private static readonly IDictionary<string, System.Drawing.Bitmap> ResourceBitmap = new Dictionary<string, System.Drawing.Bitmap>()
        {
            { "/images/icon-iphone.png", Resources.images_icon_iphone_png },
            { "/images/icon_fail.png", Resources.images_icon_fail_png },
            { "/images/icon_loading.png", Resources.images_icon_loading_png },
            { "/images/icon_School.png", Resources.images_icon_School_png },
            { "/images/icon_success.png", Resources.images_icon_success_png },
            { "/images/icon_switch.png", Resources.images_icon_switch_png },
            { "/images/pull_down.png", Resources.images_pull_down_png },
            { "/images/switch.png", Resources.images_switch_png },
            { "/images/localite_img.png", Resources.images_localite_img_png },
            { "/images/mouse_img.png", Resources.images_mouse_img_png },
            { "/images/password.png", Resources.images_password_png },


            { "/images/creat_homework_analysis.png", Resources.images_creat_homework_analysis_png },
            { "/images/creat_homework_answer.png", Resources.images_creat_homework_answer_png },
            { "/images/creat_homework_topic.png", Resources.images_creat_homework_topic_png },
            { "/images/finishHomework.png", Resources.images_finishHomework_png },
            { "/images/do_homework1.png", Resources.images_do_homework1_png },
            { "/images/do_homework2.png", Resources.images_do_homework2_png },
            { "/images/do_homework3.png", Resources.images_do_homework3_png },
            { "/images/exam_homework1.png", Resources.images_exam_homework1_png },
            { "/images/exam_homework2.png", Resources.images_exam_homework2_png },
            { "/images/exam_homework3.png", Resources.images_exam_homework3_png },
            { "/images/look_homework1.png", Resources.images_look_homework1_png },
            { "/images/look_homework2.png", Resources.images_look_homework2_png },
            { "/images/look_homework3.png", Resources.images_look_homework2_png },
            { "/images/FaultAnalysis.png", Resources.images_FaultAnalysis_png },
            { "/images/FaultAnalysis_click.png", Resources.images_FaultAnalysis_click_png },
            { "/images/FaultAnalysis_hover.png", Resources.images_FaultAnalysis_hover_png },
            { "/images/accept_task1.png", Resources.images_accept_task1_png },
            { "/images/accept_task2.png", Resources.images_accept_task2_png },
            { "/images/accept_task3.png", Resources.images_accept_task3_png },
            { "/images/over_task1.png", Resources.images_over_task1_png },
            { "/images/over_task2.png", Resources.images_over_task2_png },
            { "/images/over_task3.png", Resources.images_over_task3_png },
            { "/images/Correct_answer.png", Resources.images_Correct_answer_png },
            { "/images/Fault_analysis.png", Resources.images_Fault_analysis_png },
            { "/images/Myanswer.png", Resources.images_Myanswer_png },
            { "/images/Myresolution.png", Resources.images_Myresolution_png },
            { "/images/Resolved_properly.png", Resources.images_Resolved_properly_png },
            { "/images/third_step1.png", Resources.images_third_step1_png },
            { "/images/third_step2.png", Resources.images_third_step2_png },
            { "/images/click_login1.png", Resources.images_click_login1_png },
            { "/images/click_login2.png", Resources.images_click_login2_png },
            { "/images/click_login3.png", Resources.images_click_login3_png },
            { "/images/second_step1.png", Resources.images_second_step1_png },
            { "/images/second_step2.png", Resources.images_second_step2_png },
            { "/images/line1.jpg", Resources.images_line1_png },
            { "/images/line2.jpg", Resources.images_line2_png },
            { "/images/first_step.png", Resources.images_first_step_png },
            { "/images/register_success.png", Resources.images_register_success_png },
            { "/images/Finish_homework.jpg", Resources.images_Finish_homework_png },
            { "/images/Finish_homework_click.jpg", Resources.images_Finish_homework_click_png },
            { "/images/Finish_homework_hover.jpg", Resources.images_Finish_homework_hover_png },
            { "/images/Wrong_point.png", Resources.images_Wrong_point_png },
            { "/images/Upload_local.jpg", Resources.images_Upload_local_png },
            { "/images/Upload_scan.jpg", Resources.images_Upload_scan_png },
            { "/images/typename_bg.png", Resources.images_typename_bg_png },
            { "/images/beforebt1.png", Resources.images_beforebt1_png },
            { "/images/beforebt2.png", Resources.images_beforebt2_png },
            { "/images/afterbt1.png", Resources.images_afterbt1_png },
            { "/images/afterbt2.png", Resources.images_afterbt2_png },
            { "/images/fbtn_play.png", Resources.images_fbtn_play_png },

            { "/images/correct_homework/error1.png", Resources.images_correct_homework_error1_png },
            { "/images/correct_homework/error2.png", Resources.images_correct_homework_error2_png },
            { "/images/correct_homework/error3.png", Resources.images_correct_homework_error3_png },
            { "/images/correct_homework/proposition.png", Resources.images_correct_homework_proposition_png },
            { "/images/correct_homework/standardsnalyzer.png", Resources.images_correct_homework_standardsnalyzer_png },
            { "/images/correct_homework/student_answer.png", Resources.images_correct_homework_student_answer_png },
            { "/images/correct_homework/sucess1.png", Resources.images_correct_homework_sucess1_png },
            { "/images/correct_homework/sucess2.png", Resources.images_correct_homework_sucess2_png },
            { "/images/correct_homework/sucess3.png", Resources.images_correct_homework_sucess3_png },
            { "/images/correct_homework/creat_homework_analysis.png", Resources.images_correct_homework_creat_homework_analysis_png },
            { "/images/correct_homework/creat_homework_answer.png", Resources.images_correct_homework_creat_homework_answer_png },
            { "/images/correct_homework/creat_homework_topic.png", Resources.images_correct_homework_creat_homework_topic_png },
            { "/images/correct_homework/correct_homework.png", Resources.images_correct_homework_correct_homework_png },
            { "/images/correct_homework/standard_answer.png", Resources.images_correct_homework_standard_answer_png },
            { "/images/correct_homework/student_analysis.png", Resources.images_correct_homework_student_analysis_png },
            { "/images/correct_homework/preview_assignment1.png", Resources.images_correct_homework_preview_assignment1_png },
            { "/images/correct_homework/preview_assignment2.png", Resources.images_correct_homework_preview_assignment2_png },
            { "/images/correct_homework/preview_assignment3.png", Resources.images_correct_homework_preview_assignment3_png },
            { "/images/correct_homework/make_score.png", Resources.images_make_score_png },
            { "/images/correct_homework/sucess4.png", Resources.images_correct_homework_sucess4_png },


            { "/images/reference_img/checked.png", Resources.images_reference_checked_png },
            { "/images/reference_img/check.png", Resources.images_reference_check_png },
            { "/images/reference_img/collect.png", Resources.images_reference_collect_png },
            { "/images/reference_img/collected.png", Resources.images_reference_collected_png },
            { "/images/reference_img/finish_home.png", Resources.images_reference_finish_home_png },
            { "/images/reference_img/finish_home3.png", Resources.images_reference_finish_home3_png },

            { "/images/lecturer/interpretation_student.png", Resources.images_interpretation_student_png },
            { "/images/lecturer/interpretation_student_click.png", Resources.images_interpretation_student_click_png },
            { "/images/lecturer/interpretation_student_hover.png", Resources.images_interpretation_student_hover_png },
            { "/images/lecturer/interpretation_teacher.png", Resources.images_interpretation_teacher_png },
            { "/images/lecturer/interpretation_teacher_click.png", Resources.images_interpretation_teacher_click_png },
            { "/images/lecturer/interpretation_teacher_hover.png", Resources.images_interpretation_teacher_hover_png },

            { "/plugin/ckeditor/plugins/icons.png", Resources.plugin_ckeditor_plugins_icons_png },
            { "/plugin/ckeditor/plugins/icons_hidpi.png", Resources.plugin_ckeditor_plugins_icons_hidpi_png },
            { "/plugin/ckeditor/plugins/base64image/icons/base64image.png", Resources.plugin_ckeditor_plugins_base64image_icons_base64image_png },
            { "/plugin/ckeditor/plugins/base64image/icons/hidpi/base64image.png", Resources.plugin_ckeditor_plugins_base64image_icons_hidpi_base64image_png },
            { "/plugin/ckeditor/plugins/image/images/noimage.png", Resources.plugin_ckeditor_plugins_image_images_noimage_png },
            { "/plugin/ckeditor/plugins/mathjax/images/loader.gif", Resources.plugin_ckeditor_plugins_mathjax_images_loader_gif },
            { "/plugin/ckeditor/plugins/mousefont/icon-font.png", Resources.plugin_ckeditor_plugins_mousefont_icon_font_png },
            { "/plugin/ckeditor/plugins/mouseimg/mouse.png", Resources.plugin_ckeditor_plugins_mouseimg_mouse_png },
            { "/plugin/ckeditor/plugins/widget/images/handle.png", Resources.plugin_ckeditor_plugins_widget_images_handle_png },

            { "/plugin/ckeditor/skins/moono-lisa/icons.png", Resources.plugin_ckeditor_skins_moono_lisa_icons_png },
            { "/plugin/ckeditor/skins/moono-lisa/icons_hidpi.png", Resources.plugin_ckeditor_skins_moono_lisa_icons_hidpi_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/arrow.png", Resources.plugin_ckeditor_skins_moono_lisa_images_arrow_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/close.png", Resources.plugin_ckeditor_skins_moono_lisa_images_close_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/lock-open.png", Resources.plugin_ckeditor_skins_moono_lisa_images_lock_open_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/lock.png", Resources.plugin_ckeditor_skins_moono_lisa_images_lock_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/refresh.png", Resources.plugin_ckeditor_skins_moono_lisa_images_refresh_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/spinner.gif", Resources.plugin_ckeditor_skins_moono_lisa_images_spinner_gif },
            { "/plugin/ckeditor/skins/moono-lisa/images/hidpi/close.png", Resources.plugin_ckeditor_skins_moono_lisa_images_hidpi_close_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/hidpi/lock-open.png", Resources.plugin_ckeditor_skins_moono_lisa_images_hidpi_lock_open_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/hidpi/lock.png", Resources.plugin_ckeditor_skins_moono_lisa_images_hidpi_lock_png },
            { "/plugin/ckeditor/skins/moono-lisa/images/hidpi/refresh.png", Resources.plugin_ckeditor_skins_moono_lisa_images_hidpi_refresh_png },

            { "/images/home_list/book_cover.png", Resources.images_home_list_book_cover_png },
            { "/images/home_list/history_correct.png", Resources.images_home_list_history_correct_png },
            { "/images/home_list/history_finish.png", Resources.images_home_list_history_finish_png },
            { "/images/home_list/left_click.png", Resources.images_home_list_left_click_png },
            { "/images/home_list/left_click2.png", Resources.images_home_list_left_click2_png },
            { "/images/home_list/recent_deploy.png", Resources.images_home_list_recent_deploy_png },
            { "/images/home_list/right_click.png", Resources.images_home_list_right_click_png },
            { "/images/home_list/right_click2.png", Resources.images_home_list_right_click2_png },
            { "/images/home_list/sub_101.png", Resources.images_home_list_sub_101_png },
            { "/images/home_list/sub_102.png", Resources.images_home_list_sub_102_png },
            { "/images/home_list/sub_103.png", Resources.images_home_list_sub_103_png },
            { "/images/home_list/sub_111.png", Resources.images_home_list_sub_111_png },
            { "/images/home_list/sub_112.png", Resources.images_home_list_sub_112_png },
            { "/images/home_list/sub_113.png", Resources.images_home_list_sub_113_png },
            { "/images/home_list/sub_121.png", Resources.images_home_list_sub_121_png },
            { "/images/home_list/sub_122.png", Resources.images_home_list_sub_122_png },
            { "/images/home_list/sub_123.png", Resources.images_home_list_sub_123_png },
            { "/images/home_list/sub_131.png", Resources.images_home_list_sub_131_png },
            { "/images/home_list/sub_132.png", Resources.images_home_list_sub_132_png },
            { "/images/home_list/sub_133.png", Resources.images_home_list_sub_133_png },
            { "/images/home_list/sub_141.png", Resources.images_home_list_sub_141_png },
            { "/images/home_list/sub_142.png", Resources.images_home_list_sub_142_png },
            { "/images/home_list/sub_143.png", Resources.images_home_list_sub_143_png },
            { "/images/home_list/sub_151.png", Resources.images_home_list_sub_151_png },
            { "/images/home_list/sub_152.png", Resources.images_home_list_sub_152_png },
            { "/images/home_list/sub_153.png", Resources.images_home_list_sub_153_png },
            { "/images/home_list/sub_161.png", Resources.images_home_list_sub_161_png },
            { "/images/home_list/sub_162.png", Resources.images_home_list_sub_162_png },
            { "/images/home_list/sub_163.png", Resources.images_home_list_sub_163_png },
            { "/images/home_list/sub_171.png", Resources.images_home_list_sub_171_png },
            { "/images/home_list/sub_172.png", Resources.images_home_list_sub_172_png },
            { "/images/home_list/sub_173.png", Resources.images_home_list_sub_173_png },
            { "/images/home_list/sub_181.png", Resources.images_home_list_sub_181_png },
            { "/images/home_list/sub_182.png", Resources.images_home_list_sub_182_png },
            { "/images/home_list/sub_183.png", Resources.images_home_list_sub_183_png },
            { "/images/home_list/sub_all1.png", Resources.images_home_list_sub_all1_png },
            { "/images/home_list/sub_all2.png", Resources.images_home_list_sub_all2_png },
            { "/images/home_list/sub_all3.png", Resources.images_home_list_sub_all3_png },
            { "/images/home_list/today_correct.png", Resources.images_home_list_today_correct_png },
            { "/images/home_list/today_deploy.png", Resources.images_home_list_today_deploy_png },
            { "/images/home_list/today_finish.png", Resources.images_home_list_today_finish_png },

            { "/images/errorquestion_img/closs.png", Resources.images_errorquestion_closs },
            { "/images/errorquestion_img/do_error_bottom.png", Resources.images_errorquestion_do_error_bottom },
            { "/images/errorquestion_img/do_qes_head.png", Resources.images_errorquestion_do_qes_head },
            { "/images/errorquestion_img/error_practice.png", Resources.images_errorquestion_error_practice },
            { "/images/errorquestion_img/error_practice_click.png", Resources.images_errorquestion_error_practice_click },
            { "/images/errorquestion_img/error_practice_hover.png", Resources.images_errorquestion_error_practice_hover },
            { "/images/errorquestion_img/everyerror_bg.png", Resources.images_errorquestion_everyerror_bg },
            { "/images/errorquestion_img/fault_analysis.png", Resources.images_errorquestion_fault_analysis },
            { "/images/errorquestion_img/fault_analysis_click.png", Resources.images_errorquestion_fault_analysis_click },
            { "/images/errorquestion_img/fault_analysis_hover.png", Resources.images_errorquestion_fault_analysis_hover },
            { "/images/errorquestion_img/inabatch.png", Resources.images_errorquestion_inabatch },
            { "/images/errorquestion_img/inabatch_click.png", Resources.images_errorquestion_inabatch_click },
            { "/images/errorquestion_img/inabatch_hover.png", Resources.images_errorquestion_inabatch_hover },
            { "/images/errorquestion_img/looking_bg.png", Resources.images_errorquestion_looking_bg },
            { "/images/errorquestion_img/middle_bg.png", Resources.images_errorquestion_middle_bg },
            { "/images/errorquestion_img/my_answer.png", Resources.images_errorquestion_my_answer },
            { "/images/errorquestion_img/myerror_bg.png", Resources.images_errorquestion_myerror_bg },
            { "/images/errorquestion_img/one_qes.png", Resources.images_errorquestion_one_qes },
            { "/images/errorquestion_img/one_qes_choose.png", Resources.images_errorquestion_one_qes_choose },
            { "/images/errorquestion_img/overlx.png", Resources.images_errorquestion_overlx },
            { "/images/errorquestion_img/overlx_click.png", Resources.images_errorquestion_overlx_click },
            { "/images/errorquestion_img/overlx_hover.png", Resources.images_errorquestion_overlx_hover },
            { "/images/errorquestion_img/three_qes.png", Resources.images_errorquestion_three_qes },
            { "/images/errorquestion_img/three_qes_choose.png", Resources.images_errorquestion_three_qes_choose },
            { "/images/errorquestion_img/true_answer.png", Resources.images_errorquestion_true_answer },
            { "/images/errorquestion_img/true_answer_choose.png", Resources.images_errorquestion_true_answer_choose },
            { "/images/errorquestion_img/two_qes.png", Resources.images_errorquestion_two_qes },
            { "/images/errorquestion_img/two_qes_choose.png", Resources.images_errorquestion_two_qes_choose },
            { "/images/errorquestion_img/upload_answer.png", Resources.images_errorquestion_upload_answer },




        { "/plugin/Wdatepicker/skin/whyGreen/img.gif", Resources.plugin_Wdatepicker_skin_whyGreen_img_gif },
            { "/plugin/Wdatepicker/skin/default/img.gif", Resources.plugin_Wdatepicker_skin_default_img_gif },
            { "/plugin/Wdatepicker/skin/whyGreen/bg.jpg", Resources.plugin_Wdatepicker_skin_whyGreen_bg_jpg },
            { "/plugin/Wdatepicker/skin/datePicker.gif", Resources.plugin_Wdatepicker_skin_datePicker_gif },


            { "/plugin/layer/skin/default/loading-0.gif", Resources.plugin_layer_skin_default_loading_0_gif },
            { "/plugin/layer/skin/default/loading-1.gif", Resources.plugin_layer_skin_default_loading_1_gif },
            { "/plugin/layer/skin/default/loading-2.gif", Resources.plugin_layer_skin_default_loading_2_gif },
            { "/plugin/layer/skin/default/icon-ext.png", Resources.plugin_layer_skin_default_icon_ext_png },
            { "/plugin/layer/skin/default/icon.png", Resources.plugin_layer_skin_default_icon_png },

            { "/plugin/ztree/img/line_conn.gif", Resources.plugin_ztree_img_line_conn_gif },
            { "/plugin/ztree/img/loading.gif", Resources.plugin_ztree_img_loading_gif },
            { "/plugin/ztree/img/zTreeStandard.gif", Resources.plugin_ztree_img_zTreeStandard_gif },
            { "/plugin/ztree/img/zTreeStandard.png", Resources.plugin_ztree_img_zTreeStandard_png },
            { "/plugin/ztree/img/diy/1_close.png", Resources.plugin_ztree_img_diy_1_close_png },
            { "/plugin/ztree/img/diy/1_open.png", Resources.plugin_ztree_img_diy_1_open_png },
            { "/plugin/ztree/img/diy/2.png", Resources.plugin_ztree_img_diy_2_png },
            { "/plugin/ztree/img/diy/3.png", Resources.plugin_ztree_img_diy_3_png },
            { "/plugin/ztree/img/diy/4.png", Resources.plugin_ztree_img_diy_4_png },
            { "/plugin/ztree/img/diy/5.png", Resources.plugin_ztree_img_diy_5_png },
            { "/plugin/ztree/img/diy/6.png", Resources.plugin_ztree_img_diy_6_png },
            { "/plugin/ztree/img/diy/7.png", Resources.plugin_ztree_img_diy_7_png },
            { "/plugin/ztree/img/diy/8.png", Resources.plugin_ztree_img_diy_8_png },
            { "/plugin/ztree/img/diy/9.png", Resources.plugin_ztree_img_diy_9_png }
        };



        /// <summary>
        /// Byte[]
        /// </summary>
        private static readonly IDictionary<string, byte[]> ResourceByte = new Dictionary<string, byte[]>()
        {
            { "/fonts/glyphicons-halflings-regular.eot", Resources.fonts_glyphicons_halflings_regular_eot },
            { "/fonts/glyphicons-halflings-regular.svg", Resources.fonts_glyphicons_halflings_regular_svg },
            { "/fonts/glyphicons-halflings-regular.ttf", Resources.fonts_glyphicons_halflings_regular_ttf },
            { "/fonts/glyphicons-halflings-regular.woff", Resources.fonts_glyphicons_halflings_regular_woff },
            { "/fonts/glyphicons-halflings-regular.woff2", Resources.fonts_glyphicons_halflings_regular_woff2 }
        };


        /// <summary>
        /// The MIME type worked out from the requested path's extension. It is set on the
        /// background task and read back by GetResponseHeaders. It stays null when no table
        /// matched.
        /// </summary>
        private string mimeType;
        /// <summary>
        /// The full response body for the current request, positioned at its start once
        /// ProcessRequest has finished preparing it. It stays null if no table matched, and the
        /// later calls check for that.
        /// </summary>
        private MemoryStream stream;

        /// <summary>
        /// Decides whether this handler can serve the URL. On a match it returns true at once and
        /// does the work on a thread-pool task that ends with callback.Continue(). That call is the
        /// signal CEF waits for before asking for headers, so both fields must be set before it. If
        /// nothing matches, it returns false, which tells CEF not to serve the request from here.
        /// </summary>
        bool IResourceHandler.ProcessRequest(IRequest request, ICallback callback)
        {
            String resource;
            System.Drawing.Bitmap bitmap;
            byte[] resourceByte;
            // Throws UriFormatException if request.Url is not an absolute URI. Nothing in this
            // method catches that exception.
            Uri uri = new Uri(request.Url);
            string fileName = uri.AbsolutePath;

            // Text resources are checked first. A key that maps to a null or empty string does not
            // count as a hit here, so the lookup falls through to the bitmap and byte tables. If
            // it misses there too, the request is refused.
            if (ResourceDictionary.TryGetValue(fileName, out resource) && !String.IsNullOrEmpty(resource))
            {
                // The lambda captures resource and fileName and writes the instance fields.
                // Nothing reads those fields until Continue is called at the end of this block.
                Task.Factory.StartNew(() =>
                {
                    // The using disposes the callback right after Continue. This releases CEF's
                    // reference whether the work succeeds or throws. If an exception is thrown
                    // before Continue, the callback is disposed without being continued.
                    using (callback)
                    {
                        // The text is encoded as UTF-8 without a byte order mark. Its length in
                        // bytes, not in characters, becomes the Content-Length. For example, a
                        // 3-character Chinese string becomes 9 bytes.
                        var bytes = System.Text.Encoding.UTF8.GetBytes(resource);
                        // A MemoryStream built over an array starts at position 0, so no rewind is
                        // needed before ReadResponse.
                        stream = new MemoryStream(bytes);
                        // Takes the extension from the request path, not from the resource. For
                        // example, "/css/bootstrap.min.css" yields ".css".
                        var extension = Path.GetExtension(fileName);
                        // CefSharp's static helper maps the extension to a MIME type.
                        // GetResponseHeaders later copies that value into the response unchanged.
                        mimeType = CefSharp.ResourceHandler.GetMimeType(extension);

                        // This is the point after which CEF moves on to GetResponseHeaders. The
                        // fields written above are already set by then.
                        callback.Continue();
                    }
                });

                // Returning true before the task finishes is allowed. CEF holds the request until
                // Continue is called.
                return true;
            }

            // Bitmaps are checked second, for paths that were not found in the text table or whose
            // text entry was null or empty. A null bitmap is also treated as a miss.
            if (ResourceBitmap.TryGetValue(fileName, out bitmap) && bitmap != null)
            {
                // Re-encoding an image can take time, so it runs on a thread-pool task like the
                // text case, and CEF waits for Continue.
                Task.Factory.StartNew(() =>
                {
                    // As in the text branch, the callback is disposed right after Continue, or
                    // disposed without being continued if Save throws.
                    using (callback)
                    {
                        // This stream is empty and expandable, and it grows as Save writes to it.
                        stream = new MemoryStream();
                        // RawFormat re-encodes the image in the format it was loaded from. A PNG
                        // resource is written out as PNG again, so the bytes match what the key's
                        // extension suggests for most entries. The bitmap is shared by every request
                        // for its path, and GDI+ saves one image at a time.
                        lock (bitmap)
                        {
                            bitmap.Save(stream, bitmap.RawFormat);
                        }
                        // After Save, the stream position sits at the end of the written data.
                        // Without this rewind, the first Read would return 0 bytes and the body
                        // would be empty even though Length is correct.
                        stream.Position = 0;
                        // The MIME type comes from the path's extension, as in the other branches.
                        // Entries whose key ends in .jpg therefore get the MIME type for .jpg,
                        // whatever format Save wrote.
                        var extension = Path.GetExtension(fileName);
                        mimeType = CefSharp.ResourceHandler.GetMimeType(extension);

                        // Signals CEF that the headers can now be requested. The stream and
                        // mimeType have both been set by this point.
                        callback.Continue();
                    }
                });

                // As in the text branch, true means the request will be answered asynchronously.
                return true;
            }

            // Raw byte resources, the font files, are checked last. A null array is treated as a
            // miss.
            if (ResourceByte.TryGetValue(fileName, out resourceByte) && resourceByte != null)
            {
                // This branch does no conversion, but it still completes through a task and
                // Continue, so all three branches follow the same call order.
                Task.Factory.StartNew(() =>
                {
                    using (callback)
                    {
                        // The MemoryStream wraps the shared static array without copying it. Every
                        // request for the same path reads that one array, starting at position 0.
                        stream = new MemoryStream(resourceByte);
                        var extension = Path.GetExtension(fileName);
                        // For example, "/fonts/glyphicons-halflings-regular.woff2" yields
                        // ".woff2". The MIME type is whatever CefSharp's table gives for that
                        // extension.
                        mimeType = CefSharp.ResourceHandler.GetMimeType(extension);

                        // As in the other branches, this releases CEF to call GetResponseHeaders
                        // with the fields already filled in.
                        callback.Continue();
                    }
                });

                // As in the text branch, true means the request will be answered asynchronously.
                return true;
            }

            // None of the tables matched, so the callback will never be continued. It is released
            // here because this handler will not be asked to use it again.
            callback.Dispose();
            // Returning false tells CEF that this handler will not handle the request, so
            // GetResponseHeaders and ReadResponse are not reached for it.
            return false;
        }

        /// <summary>
        /// Called by CEF after Continue. It reports the full body size up front and a fixed success
        /// status. It reads the state that ProcessRequest's task left in the two fields.
        /// </summary>
        void IResourceHandler.GetResponseHeaders(IResponse response, out long responseLength, out string redirectUrl)
        {
            // MemoryStream.Length is the exact body size, for example 9 for a 3-character Chinese
            // text. A null stream reports a length of 0.
            responseLength = stream == null ? 0 : stream.Length;
            // Null means the response is served here and is not redirected.
            redirectUrl = null;
            // Every request that reaches this point gets 200. ProcessRequest never completes with
            // an error status.
            response.StatusCode = (int)System.Net.HttpStatusCode.OK;
            response.StatusText = "OK";
            // The type worked out from the path's extension. It is null only if no table matched.
            response.MimeType = mimeType;
        }

        /// <summary>
        /// CEF calls this repeatedly to pull the body into dataOut. Returning false ends the
        /// response. Each call continues from where the previous Read left the stream position.
        /// </summary>
        bool IResourceHandler.ReadResponse(Stream dataOut, out int bytesRead, ICallback callback)
        {
            // The body is already in memory, so every read completes synchronously. The callback,
            // which exists for deferred reads, is not needed and is released at once.
            callback.Dispose();

            // Guards the case where the stream was never created. Reporting 0 bytes and returning
            // false ends the response with no body.
            if (stream == null)
            {
                bytesRead = 0;
                return false;
            }

            // dataOut is CEF's output buffer for this call, and its Length is how much CEF will
            // accept at once. That sets the largest chunk per call.
            var buffer = new byte[dataOut.Length];
            // Read copies up to the buffer size and advances the stream. For example, a
            // 40,000-byte body with a 32,768-byte dataOut gives bytesRead of 32,768, then 7,232,
            // then 0.
            bytesRead = stream.Read(buffer, 0, buffer.Length);
            dataOut.Write(buffer, 0, buffer.Length);
            // A read of 0 bytes, which happens once the stream is exhausted, returns false. That
            // is how CEF learns the body is complete.
            return bytesRead > 0;
        }

        /// <summary>
        /// Does nothing. A cancelled request leaves the stream and MIME type in place, and they are
        /// not released here.
        /// </summary>
        void IResourceHandler.Cancel()
        {
        }

        /// <summary>
        /// Does nothing. The MemoryStream is not disposed here, and a MemoryStream holds no
        /// unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Allows cookies to be read for every request served by this handler, whatever the cookie.
        /// </summary>
        public bool CanGetCookie(Cookie cookie)
        {
            return true;
        }

        /// <summary>
        /// Allows cookies to be stored from every response served by this handler, whatever the
        /// cookie.
        /// </summary>
        public bool CanSetCookie(Cookie cookie)
        {
            return true;
        }
    }
}
