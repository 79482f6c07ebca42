@echo off
rem Installs TalviRa 3D Sims for this Windows account from the folder it runs in; shows nothing,
rem with or without Setup's /quiet, and exits non-zero as soon as a step fails.
set "D=%LOCALAPPDATA%\Programs\TalviRa3DSims"
set "K=HKCU\Software\Microsoft\Windows\CurrentVersion\Uninstall\TalviRa3DSims"
xcopy "%~dp0*" "%D%\" /e /i /y /q >nul
if errorlevel 1 exit /b 1
cscript //nologo "%~dp0shortcut.vbs" "%USERPROFILE%\Desktop\TalviRa 3D Sims.lnk" "%D%\index.html"
if errorlevel 1 exit /b 1
cscript //nologo "%~dp0shortcut.vbs" "%APPDATA%\Microsoft\Windows\Start Menu\Programs\TalviRa 3D Sims.lnk" "%D%\index.html"
if errorlevel 1 exit /b 1
reg add "%K%" /v DisplayName /d "TalviRa 3D Sims" /f >nul
if errorlevel 1 exit /b 1
reg add "%K%" /v UninstallString /d "\"%D%\uninstall.cmd\"" /f >nul
if errorlevel 1 exit /b 1
