# Writes the touch script of the tutorial chain run from the start on a fresh profile, to stdout:
#   python3 tests/scripts/play-levels.py > /tmp/tutorial-chain.txt
#   rm -rf .documents; PSM_FRAMES=43800 PSM_TOUCH=/tmp/tutorial-chain.txt sh host.sh dotnet run --project src
# Main menu Play -> campaign 1 -> briefing Play -> mission 1; then for each mission: results -> tutorial menu
# -> mission 2..4; after mission 4 the results lead to the campaign menu. Points are given in the 640x960
# portrait UI space (y up) and written in pixels of the 960x544 screen (offset -48,0, as TestGame.Point).
# In a level a cycle of 240 frames is played blind on the field: rifle taps on the row in front of the bunker,
# the popup Ok, a slide down, a long press on a tank's last spot, a horizontal slide, a pinch and a double slide
# down (a gesture whose power is not active yet does nothing). Menu taps land where they are harmless in a level.
# With `mission <n> win|lose`, writes instead the script of mission n of WWIIEnum.oMissionTable (0-15) from the start:
# played blind with 65 cycles (won, PSM_FRAMES=18600) or left alone until the bunker falls (lost, PSM_FRAMES=9600),
# then the results. Profile: the save of a first run, then
#   python3 tests/scripts/set-save.py .documents/Save.data HasFinishTuto=true IsInTuto=false Campaign2Unlocked=true
#     Campaign3Unlocked=true HeroUnlocked2=true HeroLvl0=10 HeroLvl1=10 HeroLvl2=10 LastSelectedHero1=0 LastSelectedHero2=0
#     LastSelectedHero3=0
import sys
out = []

def pt(x, y):
	return '%g %g' % (round((1 - y / 960.0) * 960, 1), round((1 - (x - 48) / 544.0) * 544, 1))

def finger(f, a, b, moves, hold, i=0):
	out.append('%d %s Down %d' % (f, pt(*a), i))
	for k in range(1, moves + 1):
		out.append('%d %s Move %d' % (f + k, pt(a[0] + (b[0] - a[0]) * k / moves, a[1] + (b[1] - a[1]) * k / moves), i))
	out.append('%d %s Up %d' % (f + moves + hold + 1, pt(*b), i))

def tap(f, x, y):
	finger(f, (x, y), (x, y), 0, 2)

def cycle(f, k):
	tap(f, 310, 752); tap(f + 10, 320, 340); finger(f + 25, (350, 840), (350, 540), 8, 0)
	tap(f + 70, 350, 752); p = ((315, 600), (455, 600))[k % 2]; finger(f + 85, p, p, 0, 50)
	tap(f + 140, 390, 752); finger(f + 155, (100, 600), (540, 600), 8, 0)
	finger(f + 175, (345, 600), (245, 600), 8, 0, 0); finger(f + 175, (425, 600), (525, 600), 8, 0, 1)
	finger(f + 200, (250, 700), (250, 400), 8, 0, 0); finger(f + 200, (390, 700), (390, 400), 8, 0, 1)

def level(f, n, name):
	out.append('# %s: %d cycles from frame %d' % (name, n, f))
	for k in range(n):
		cycle(f + 240 * k, k)

def taps(f, name, points, step=60):
	out.append('# ' + name)
	for i, p in enumerate(points):
		tap(f + step * i, *p)

# popup Ok, the Ok of PopUpMenu's popups (Ok/Cancel), the results pages' Ok, Play of the briefing and team pages
OK, POPUP_OK, PAGE_OK, PLAY = (320, 340), (210, 340), (320, 65), (465, 65)
if sys.argv[1:2] == ['mission']:
	n, win = int(sys.argv[2]), sys.argv[3] == 'win'; c = 0 if n < 4 else (n - 4) // 6 + 1; k = n if n < 4 else (n - 4) % 6
	taps(600, 'main menu Play, campaign %d (campaign 1: restart-tutorial popup Cancel), mission slot %d, briefing Play, team Play' % (c + 1, k + 1),
		[(320, 615), (322.5, 712.5 - 205 * c)] + [(430, 340)] * (c == 0) + [(320, 800 - 120 * k), PLAY, PLAY], 150)
	level(2000, 65 * win, 'mission %d' % n)
	taps(17900 if win else 9000, 'results: Stats Ok, (won) trophy or hero card Ok, (lost) play-again popup Cancel', [PAGE_OK, PAGE_OK, (430, 340)], 150)
	print('\n'.join(out)); sys.exit()
taps(600, 'main menu Play, campaign 1 (tutorial not done: briefing of mission 1), Play', [(320, 615), (322.5, 712.5), PLAY], 150)
level(1000, 36, 'mission 1 (popups Intro, ActiveTap, SuccessTap, InfoLifeBar, ActiveSlideVertical)')
taps(9700, 'results 1: PopUpBilan01 Ok, Stats Ok -> tutorial menu', [OK, PAGE_OK, OK, PAGE_OK, PAGE_OK])
taps(10100, 'tutorial menu 2: briefing Play, PopUpTeamMenu01 Ok, slot 1 Train, not enough gold Ok, no bulky cash Ok, PopUpTeamMenu02 Ok, Play',
	[PLAY, OK, (525, 637.5), POPUP_OK, POPUP_OK, OK, PLAY])
level(10600, 37, 'mission 2 (popups ActiveLongPress, ActiveSlideHorizontal)')
taps(19550, 'results 2: PopUpBilan02 Ok, Stats Ok, new hero card Ok -> tutorial menu', [OK, PAGE_OK, PAGE_OK, OK, PAGE_OK, PAGE_OK])
taps(20000, 'tutorial menu 3: briefing Play, PopUpTeamMenu05 Ok, slot 3 Buy, PopUpTeamMenu06 Ok, BuyWeak, Ok, Ok, PopUpTeamMenu07 Ok, hero card Ok, Play',
	[PLAY, OK, (525, 157.5), OK, (195, 185), POPUP_OK, POPUP_OK, OK, PAGE_OK, PLAY])
level(20700, 49, 'mission 3 (popups ActivePinch, SuccessPinch, ActiveDoubleSlideDown)')
taps(32500, 'results 3: Stats Ok, trophy Ok -> tutorial menu', [PAGE_OK, PAGE_OK, OK, PAGE_OK])
taps(32900, 'tutorial menu 4: briefing Play, the right arrows of the three slots (heroes 1-3), Play', [PLAY, (301, 720), (300, 480), (297, 240), PLAY])
level(33300, 41, 'mission 4 (popup EventOfficer)')
taps(43200, 'results 4: Stats, trophy, campaign 1 outro, Campaign2End Ok -> campaign menu', [PAGE_OK] * 5)
print('\n'.join(out))
