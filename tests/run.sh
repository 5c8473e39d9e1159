#!/usr/bin/env bash
# Builds client.exe, runs it on instruction folders made here against a stand-in desktop and stand-in
# pages made here, and checks the result files. Prints "N passed, N failed" last.
cd "$(dirname "$0")/.." && dotnet build src/client.csproj -nologo -v q > /dev/null || exit 1
t=$(mktemp -d) pass=0 fail=0
export MONO_IOMAP=all USER32_DESKTOP=$t/desktop IE_WINDOWS=$t/ie

# run FILE=VALUE...: runs the client on a new folder that holds these files; prints its results
run()
{
	rm -rf $t/f && mkdir $t/f
	for p in "$@"; do printf %s "${p#*=}" > "$t/f/${p%%=*}"; done
	mono src/bin/Debug/net48/client.exe $t/f
	for r in result_status result_error_code return0; do [ -f $t/f/$r ] && printf '%s ' "$(cat $t/f/$r)"; done
}

check()
{
	if [ "$2" = "$3" ]; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL $1: got '$2', wanted '$3'"; fi
}

printf '1 0 0 Notepad Untitled - Notepad\n2 1 0 Edit hello\n3 1 0 Button OK\n4 0 0 Dialog Other\n' > $t/desktop
edit="obj0_key=e obj0_runtime=win obj0_prop0_key=class obj0_prop0_value=Edit obj0_prop1_key=parent obj0_prop1_value=w obj1_key=w obj1_runtime=win obj1_prop0_key=class obj1_prop0_value=Notepad"
check "no action file" "$(run $edit)" ""
check "win get_text" "$(run action=get_text $edit)" "Pass None hello "
check "win set_text" "$(run action=set_text paramter0=bye $edit; grep -c '^2 1 0 Edit bye$' $t/desktop)" "Pass None 1"
check "win click" "$(run action=click $edit obj0_prop0_value=Button; grep -c '^3 1 1 Button OK$' $t/desktop)" "Pass None 1"
check "win not found" "$(run action=get_text $edit obj0_prop0_value=Static timeout=300)" "Fail ObjectNotFound "
check "action not supported" "$(run action=hover $edit)" "Fail ActionNotSupported "
check "runner exception" "$(run action=set_text $edit)" "Fail ProgramFunction "

mkdir $t/ie
printf '<html><body><input name="user" id="x"/><form id="login"><input name="user"/></form><a id="next" href="../b.html">next</a></body></html>' > $t/ie/a.html
printf '<html><body><span id="greet">Hello</span></body></html>' > $t/ie/z.html
printf '<p id="b">page b</p>' > $t/b.html
ie="obj0_key=e obj0_runtime=ie obj0_prop0_key=id"
check "ie get_text" "$(run action=get_text $ie obj0_prop0_value=greet)" "Pass None Hello "
check "ie set_text" "$(run action=set_text paramter0=alice $ie obj0_prop0_key=name obj0_prop0_value=user obj0_prop1_key=parent obj0_prop1_value=l obj1_key=l obj1_runtime=ie obj1_prop0_key=id obj1_prop0_value=login; grep -c 'name="user" value="alice"' $t/ie/a.html)" "Pass None 1"
check "ie readystate" "$(run action=get_text $ie obj0_prop0_value=greet readystate=loading timeout=300)" "Fail ObjectNotFound "
check "ie click" "$(run action=click $ie obj0_prop0_value=next; cat $t/ie/a.html)" 'Pass None <p id="b">page b</p>'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
